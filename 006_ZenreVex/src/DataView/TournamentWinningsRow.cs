/*
 * Groups a set of tournaments into one report row with their winnings, places and currency, and
 * reads that row's hand records out of a player's report data, optionally narrowed by a filter;
 * GetHandsIds builds on GetReportHandDatas.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class TournamentWinningsRow
    {
        public object Title { get; set; }

        public List<long> TounamentsIds { get; set; }

        public TournamentsWinData WinningsData { get; set; }

        public TournamentsPlacesData PlacesData { get; set; }

        public Currencies Currency { get; set; }

        public IEnumerable<int> GetHandsIds(PlayerReportData playerReportData, ReportFilter filter)
        {
            return GetReportHandDatas(playerReportData, filter).Select(x => x.HandId).NotEqual(0);
        }

        public IEnumerable<ReportHandData> GetReportHandDatas(PlayerReportData playerReportData, ReportFilter filter)
        {
            // A null report yields an empty sequence rather than an error.
            if (playerReportData != null)
            {
                foreach (long tounamentsId in TounamentsIds)
                {
                    // Records are matched per id in TounamentsIds order, so a duplicate id yields
                    // its records twice.
                    foreach (var reportHandData in playerReportData.TourneysDatas.Where(x => x.TournamentId == tounamentsId).ToList())
                    {
                        // A null filter or a null ReportHandDataFilter keeps every record;
                        // otherwise only records the filter hits are yielded.
                        if (filter?.ReportHandDataFilter != null && !filter.ReportHandDataFilter.Hits(reportHandData))
                        {
                            continue;
                        }

                        yield return reportHandData;
                    }
                }
            }
        }
    }
}
