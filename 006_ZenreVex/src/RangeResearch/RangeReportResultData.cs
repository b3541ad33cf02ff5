using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// The players a report build found and the statistics gathered for them.
    /// </summary>
    [ProtoContract]
    public class RangeReportResultData
    {
        [ProtoMember(1)]
        public List<NicknameRoom> FoundPlayers = new List<NicknameRoom>();

        [ProtoMember(2)]
        public GameTypeStatData Data;

        public int PlayersFound => FoundPlayers.Count;

        /// <summary>
        /// Chunks of the data for storing as separate large objects; the found players go with
        /// the first chunk only, as the hands and winnings do (see GameTypeStatData.SplitOn).
        /// </summary>
        public IEnumerable<RangeReportResultData> SplitOn(int chunksCount)
        {
            var first = true;
            foreach (var data in Data.SplitOn(chunksCount))
            {
                yield return new RangeReportResultData
                {
                    FoundPlayers = first ? FoundPlayers : new List<NicknameRoom>(),
                    Data = data
                };
                first = false;
            }
        }

        /// <summary>
        /// Joins chunks made by SplitOn back into one result.
        /// </summary>
        public static RangeReportResultData FromSplittedData(List<RangeReportResultData> datas)
        {
            return new RangeReportResultData
            {
                FoundPlayers = datas.SelectMany(x => x.FoundPlayers).ToList(),
                Data = GameTypeStatData.FromSplitedData(datas.Select(x => x.Data))
            };
        }
    }
}
