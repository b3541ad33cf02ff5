namespace ZenreVex.Database
{
    using global::Common;
    using ZenreVex.DataModel;
    using ZenreVex.Poker;
    using Npgsql;
    using ProtoBuf.Meta;
    using System.IO;

    /// <summary>
    /// Reads a player's statistics from player_pdi. A player may have several rows (a full save and
    /// partial saves after it); they are merged into one PlayerStatisticsData.
    /// </summary>
    public class PsdFromDatabaseProvider
    {
        /// <summary>
        /// Winnings and tournament summaries of the rows are not merged.
        /// </summary>
        public bool IgnoreReportData { get; set; }

        /// <summary>
        /// The protobuf model the rows are read with; the default contract when null.
        /// </summary>
        public RuntimeTypeModel PsdProtoModel { get; set; }

        /// <summary>
        /// The merged statistics of the player; null when the player has no rows.
        /// </summary>
        public PlayerStatisticsData GetPsd(NicknameRoom player)
        {
            PlayerStatisticsData result = null;

            using (var conn = ConnectionProvider.GetOpened())
            using (var command = new NpgsqlCommand("SELECT pdi FROM player_pdi WHERE nickname = @nickname AND room_id = @room_id ORDER BY id", conn))
            {
                command.Parameters.AddWithValue("nickname", player.Nickname);
                command.Parameters.AddWithValue("room_id", (int)player.Room);

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var psd = Deserialize((byte[])reader[0]);

                        if (result == null)
                        {
                            result = psd;
                        }
                        else
                        {
                            result.AddData(psd, IgnoreReportData);
                        }
                    }
                }
            }

            if (result != null)
            {
                result.Player = player;
            }

            return result;
        }

        private PlayerStatisticsData Deserialize(byte[] bytes)
        {
            if (PsdProtoModel == null)
            {
                return ProtoHelper.Deserialize<PlayerStatisticsData>(bytes);
            }

            using (var stream = new MemoryStream(bytes))
            {
                return (PlayerStatisticsData)PsdProtoModel.Deserialize(stream, null, typeof(PlayerStatisticsData));
            }
        }
    }
}
