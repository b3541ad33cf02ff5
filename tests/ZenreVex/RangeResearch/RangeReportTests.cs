/*
 * Checks RangeReport.HitsAllPlayers against reports with no player condition and with one
 * condition each.
 */
using Xunit;
using ZenreVex.Common;
using ZenreVex.Poker;
using ZenreVex.RangeResearch;

namespace CalsaLia.Tests.ZenreVex.RangeResearch
{
    public class RangeReportTests
    {
        // A report with no condition on players takes every player; any one condition ends that.
        [Fact]
        public void OnlyAReportWithoutConditionsHitsAllPlayers()
        {
            Assert.True(new RangeReport { BaseStatsRange = new BaseStatsRange() }.HitsAllPlayers());
            // An empty BaseStatsRange counts the same as none; only a range set inside it counts
            // as a condition.
            Assert.True(new RangeReport().HitsAllPlayers());
            Assert.False(new RangeReport { IsFish = true }.HitsAllPlayers());
            Assert.False(new RangeReport { Room = Rooms.PokerStars }.HitsAllPlayers());
            Assert.False(new RangeReport { BaseStatsRange = new BaseStatsRange { VpipRange = new Range(20, 30) } }.HitsAllPlayers());
        }
    }
}
