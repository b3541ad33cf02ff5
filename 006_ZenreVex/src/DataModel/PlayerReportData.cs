/*
 * Keeps a player's report hands in two sorted sets, one for cash hands and one for tournament
 * hands, and merges new hands in while holding LockObject. Add(PlayerReportData) merges both sets
 * of another report, AddCashData and AddTourneyData merge a sequence into one set, and
 * Add(ReportHandData) files a single hand by its IsTourney flag. Because they are SortedSets, a
 * hand that compares equal to one already stored is not added again.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class PlayerReportData
    {
        [ProtoMember(1)]
        public SortedSet<ReportHandData> CashDatas;

        [ProtoMember(2)]
        public SortedSet<ReportHandData> TourneysDatas;

        /// <summary>
        /// The lock the Add methods take; not serialized.
        /// </summary>
        public object LockObject;

        /// <summary>
        /// No hands yet.
        /// </summary>
        public PlayerReportData()
        {
            CashDatas = new SortedSet<ReportHandData>();
            TourneysDatas = new SortedSet<ReportHandData>();
            LockObject = new object();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerReportData Add(PlayerReportData reportData)
        {
            lock (LockObject)
            {
                if (reportData != null)
                {
                    // Only this instance's lock is held, so the other report's sets are read
                    // without their own lock.
                    CashDatas.UnionWith(reportData.CashDatas);
                    TourneysDatas.UnionWith(reportData.TourneysDatas);
                }

                // Returning this lets merges be chained, e.g. a.Add(b).Add(c).
                return this;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerReportData AddCashData(IEnumerable<ReportHandData> reportHandDatas)
        {
            lock (LockObject)
            {
                if (reportHandDatas != null)
                {
                    CashDatas.UnionWith(reportHandDatas);
                }

                return this;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerReportData AddTourneyData(IEnumerable<ReportHandData> reportHandDatas)
        {
            lock (LockObject)
            {
                if (reportHandDatas != null)
                {
                    TourneysDatas.UnionWith(reportHandDatas);
                }

                return this;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(ReportHandData reportHandData)
        {
            lock (LockObject)
            {
                // IsTourney alone decides which set a single hand goes into.
                if (reportHandData.IsTourney)
                {
                    TourneysDatas.Add(reportHandData);
                }
                else
                {
                    CashDatas.Add(reportHandData);
                }
            }
        }
    }
}
