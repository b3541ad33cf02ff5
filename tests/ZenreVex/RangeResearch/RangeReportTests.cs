using Xunit;
using ZenreVex.Common;
using ZenreVex.DataModel;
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
            Assert.True(new RangeReport().HitsAllPlayers());
            Assert.False(new RangeReport { IsFish = true }.HitsAllPlayers());
            Assert.False(new RangeReport { Room = Rooms.PokerStars }.HitsAllPlayers());
            Assert.False(new RangeReport { BaseStatsRange = new BaseStatsRange { VpipRange = new Range(20, 30) } }.HitsAllPlayers());
        }

        // A player is in the ranges when each of VPIP, PFR, their gap, limp and hands is.
        [Fact]
        public void StatsMustLieInEveryRange()
        {
            var range = new BaseStatsRange { VpipRange = new Range(20, 30), VpipPfrDifference = new Range(0, 5) };
            var tight = new BaseStats { VpipOpps = 100, VpipCases = 25, PfrCases = 22, Hands = 100 };
            var passive = new BaseStats { VpipOpps = 100, VpipCases = 25, PfrCases = 10, Hands = 100 };

            Assert.True(BaseStatsRangeHelper.Contains(range, tight));
            Assert.False(BaseStatsRangeHelper.Contains(range, passive));
            Assert.False(BaseStatsRangeHelper.Contains(new BaseStatsRange { HandsRange = new Range(200, double.PositiveInfinity) }, tight));
        }
    }
}
