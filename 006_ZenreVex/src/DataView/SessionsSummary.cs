using System;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Totals over all the cash sessions shown (SessionsHelper.GetSessions); auto-imported hands are
    /// added to it as they come.
    /// </summary>
    public class SessionsSummary
    {
        public TimeSpan TotalLength { get; set; }

        public WinningsData WinningsData { get; set; }
    }
}
