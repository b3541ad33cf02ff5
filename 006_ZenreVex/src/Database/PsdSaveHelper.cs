/*
 * Writes one player's full statistics to player_pdi inside one transaction. OverridePsdData
 * deletes every row of the player's nickname and room, then inserts one row with the serialized
 * statistics, the stat map, the winnings summary and the hand count.
 */
namespace ZenreVex.Database
{
    using global::Common;
    using ZenreVex.DataModel;
    using Npgsql;
    using NpgsqlTypes;

    /// <summary>
    /// Writes a full player's statistics to player_pdi.
    /// </summary>
    public static class PsdSaveHelper
    {
        /// <summary>
        /// Replaces every row of the player (the full one and partial ones) by one row holding psd.
        /// </summary>
        public static void OverridePsdData(PlayerStatisticsData psd)
        {
            // The delete and the insert commit together. If either one fails, the transaction is
            // disposed uncommitted and the old rows stay.
            using (var conn = ConnectionProvider.GetOpened())
            using (var transaction = conn.BeginTransaction())
            {
                using (var delete = new NpgsqlCommand("DELETE FROM player_pdi WHERE nickname = @nickname AND room_id = @room_id", conn, transaction))
                {
                    // Rows are matched by nickname and room id, so all rows of that player go,
                    // however many there are.
                    delete.Parameters.AddWithValue("nickname", psd.Player.Nickname);
                    delete.Parameters.AddWithValue("room_id", (int)psd.Player.Room);
                    delete.ExecuteNonQuery();
                }

                using (var insert = new NpgsqlCommand(
                    "INSERT INTO player_pdi (nickname, room_id, pdi, pdi_map, winnings_summary, hands_count) " +
                    "VALUES (@nickname, @room_id, @pdi, @pdi_map, @winnings_summary, @hands_count)", conn, transaction))
                {
                    insert.Parameters.AddWithValue("nickname", psd.Player.Nickname);
                    insert.Parameters.AddWithValue("room_id", (int)psd.Player.Room);
                    insert.Parameters.AddWithValue("pdi", NpgsqlDbType.Bytea, ProtoHelper.SerializeToBytes(psd));
                    insert.Parameters.AddWithValue("pdi_map", NpgsqlDbType.Bytea, PsdStatMapHelper.GetMapBytes(psd));
                    insert.Parameters.AddWithValue("winnings_summary", NpgsqlDbType.Bytea, ProtoHelper.SerializeToBytes(psd.WinnningsSummary));
                    // hands_count is stored beside the blobs, so it can be read without
                    // deserializing pdi.
                    insert.Parameters.AddWithValue("hands_count", psd.TotalHandsCount);
                    insert.ExecuteNonQuery();
                }

                transaction.Commit();
            }
        }
    }
}
