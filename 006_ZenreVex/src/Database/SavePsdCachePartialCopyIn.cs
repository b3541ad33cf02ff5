/*
 * Appends player statistics to player_pdi with one binary COPY, as rows beside any rows the
 * players already have. Writing one psd gives one row, with the same columns and encodings as
 * PsdSaveHelper.
 */
namespace ZenreVex.Database
{
    using global::Common;
    using ZenreVex.DataModel;
    using Npgsql;
    using NpgsqlTypes;

    /// <summary>
    /// Appends partial statistics to player_pdi as extra rows of their players; reading a player
    /// merges all its rows (PsdFromDatabaseProvider).
    /// </summary>
    public class SavePsdCachePartialCopyIn : PgCopyIn<PlayerStatisticsData>
    {
        /// <summary>
        /// The COPY goes to the server and database named by ConnectionProvider's settings.
        /// </summary>
        public SavePsdCachePartialCopyIn()
            : base(ConnectionProvider.IConnectionProvider.ServerConnection, ConnectionProvider.IConnectionProvider.DatabaseName,
                "COPY player_pdi (nickname, room_id, pdi, pdi_map, winnings_summary, hands_count) FROM STDIN (FORMAT BINARY)")
        {
        }

        protected override void WriteIntoStream(PlayerStatisticsData psd, NpgsqlBinaryImporter writer)
        {
            // Values must be written in the order, and with the types, of the COPY column list.
            writer.Write(psd.Player.Nickname, NpgsqlDbType.Text);
            writer.Write((int)psd.Player.Room, NpgsqlDbType.Integer);
            writer.Write(ProtoHelper.SerializeToBytes(psd), NpgsqlDbType.Bytea);
            writer.Write(PsdStatMapHelper.GetMapBytes(psd), NpgsqlDbType.Bytea);
            writer.Write(ProtoHelper.SerializeToBytes(psd.WinnningsSummary), NpgsqlDbType.Bytea);
            writer.Write(psd.TotalHandsCount, NpgsqlDbType.Integer);
        }
    }
}
