using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Splits a player's cash hands into sessions: a pause longer than MaxInactiveIntervalInSession
    /// (the stats building settings' MaxBreakDuringSessionMin) between two hands ends one session
    /// and starts the next.
    /// </summary>
    public static class SessionsHelper
    {
        public static TimeSpan MaxInactiveIntervalInSession => TimeSpan.FromMinutes(Config.ConfigStatsBuilding.I.MaxBreakDuringSessionMin);

        /// <summary>
        /// The sessions in date order, and over all of them the summed length and winnings.
        /// </summary>
        public static List<CashSession> GetSessions(IEnumerable<ReportHandData> handDatas, out SessionsSummary summary)
        {
            var sessions = new List<CashSession>();
            CashSession current = null;

            summary = new SessionsSummary {WinningsData = WinningsData.InMainCurrency()};

            foreach (var data in handDatas.OrderBy(x => x.Date))
            {
                if (current == null || data.Date - current.DateEnds > MaxInactiveIntervalInSession)
                {
                    current = new CashSession(data);
                    sessions.Add(current);
                }
                else
                {
                    current.Add(data);
                }

                summary.WinningsData.Add(data);
            }

            summary.TotalLength = sessions.Aggregate(TimeSpan.Zero, (total, x) => total + x.Length);

            return sessions;
        }
    }
}
