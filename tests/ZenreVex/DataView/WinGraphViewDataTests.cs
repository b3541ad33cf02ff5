using System.Collections.Generic;
using Xunit;
using ZenreVex.DataModel;
using ZenreVex.DataView;

namespace CalsaLia.Tests.ZenreVex.DataView
{
    // A cash win graph is drawn from the running totals after each hand, normalized to the graph
    // area: X over the hands, the amounts from the highest total (top, 0) to the lowest (bottom, 1).
    public class WinGraphViewDataTests
    {
        private static readonly WinGraphOptions NetWonInBigBlinds = new WinGraphOptions { IsNetWonShown = true, AmountUnits = AmountUnits.BigBlind };

        [Fact]
        public void NoHandsGiveOnePointAtZero()
        {
            WinGraphSummary summary;
            WinGraphViewData data = WinGraphHelper.GetWinGraphViewData(new List<ReportHandData>(), NetWonInBigBlinds, out summary, 1000);

            Assert.Equal(0, data.HandsCount);
            var point = Assert.Single(data.WinGraphPoints);
            Assert.Equal(0, point.X);
            Assert.Equal(0, point.AmountWon);
        }
    }
}
