using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// What a report build found and when it ran, kept apart from the data so a report's summary
    /// can be shown without loading the data. Large reports keep the ids of their data chunks here.
    /// </summary>
    [ProtoContract]
    public class RangeReportResultHeader
    {
        [ProtoMember(1)]
        public RangeReport Report;

        [ProtoMember(2)]
        public int PlayersFound;

        [ProtoMember(3)]
        public int PlayersProcessed;

        [ProtoMember(4)]
        public int PlayersLoaded;

        [ProtoMember(5)]
        public int HandsProcessed;

        [ProtoMember(6)]
        public DateTime DateBuilt;

        [ProtoMember(7)]
        public bool IsSavedAsLargeObjects;

        [ProtoMember(8)]
        public List<uint> LargeObjectIds;

        private RangeReportResultHeader()
        {
        }

        public RangeReportResultHeader(RangeReport report, int playersFound, int playersProcessed, int playersLoaded, int handsProcessed, DateTime dateBuilt)
        {
            Report = report;
            PlayersFound = playersFound;
            PlayersProcessed = playersProcessed;
            PlayersLoaded = playersLoaded;
            HandsProcessed = handsProcessed;
            DateBuilt = dateBuilt;
        }

        /// <summary>
        /// Forgets what the last build found, so the report reads as not built; the report itself
        /// and where its data is stored are kept.
        /// </summary>
        public void ClearData()
        {
            PlayersFound = 0;
            PlayersProcessed = 0;
            PlayersLoaded = 0;
            HandsProcessed = 0;
            DateBuilt = default;
        }
    }
}
