using System;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The filter of a report: conditions on the hands, on the tournaments and on the number of
    /// rebuys. A new filter lets everything through.
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class ReportFilter
    {
        [ProtoMember(1)]
        public ReportHandDataFilter ReportHandDataFilter = new ReportHandDataFilter();

        [ProtoMember(2)]
        public TournamentInfoFilter TournamentInfoFilter = new TournamentInfoFilter();

        [ProtoMember(3)]
        public Range RebuysRange = Range.ZeroToInf;

        public bool IsRebuysRangeDefault => RebuysRange.IsZeroToInf;

        public bool HitsAllHands()
        {
            return ReportHandDataFilter.HitsAllHands() && TournamentInfoFilter.HitsAllHands() && IsRebuysRangeDefault;
        }
    }
}
