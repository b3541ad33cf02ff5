using System;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Totals shown beside a win graph.
    /// </summary>
    public class WinGraphSummary
    {
        public TimeSpan TimePlayed { get; set; }
    }
}
