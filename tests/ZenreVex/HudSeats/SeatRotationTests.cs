/*
 * Checks the seat rotation helper Offset and the hand count of a new PlayerWinningsSummary.
 */
using Xunit;
using ZenreVex.DataModel;
using ZenreVex.Hud.Helpers;

namespace CalsaLia.Tests.ZenreVex.HudSeats
{
    public class SeatRotationTests
    {
        [Fact]
        public void SeatsRotateByTheOffsetAndWrapAroundTheTable()
        {
            // HudViewLogical rotates each seat by the preferred-seat offset.
            Assert.Equal(5, 2.Offset(6, 3));
            // The asserts fit seat minus offset, wrapped into 1..size: 2 - 3 = -1 gives 5, 6 + 1 =
            // 7 gives 1, and offset 0 keeps 4.
            Assert.Equal(1, 6.Offset(6, -1));
            Assert.Equal(4, 4.Offset(9, 0));
        }

        [Fact]
        public void NewWinningsSummaryCountsNoHands()
        {
            Assert.Equal(0, new PlayerWinningsSummary().TotalHandsCount);
        }
    }
}
