using Xunit;
using ZenreVex.DataView;

namespace CalsaLia.Tests.ZenreVex.DataView
{
    // The tournament graphs sum up the shown tournaments: prizes, buy-ins, net won and the
    // average ROI of a tournament.
    public class TournamentWinGraphSummaryTests
    {
        [Fact]
        public void RoiIsTheAverageOfEachTournamentsRoi()
        {
            var summary = new TournamentWinGraphSummary();

            summary.IncrementWinnings(30, 10);
            summary.IncrementWinnings(0, 10);
            summary.IncrementWinnings(0, 40);

            Assert.Equal(3, summary.TournamentsCount);
            Assert.Equal(30, summary.Prizes);
            Assert.Equal(60, summary.BuyIns);
            Assert.Equal(-30, summary.NetWon);
            // (2 - 1 - 1) / 3 = 0: the big lost buy-in weighs no more than the small won one.
            Assert.Equal(0, summary.RoiInPercents);
        }

        [Fact]
        public void RoiShowsInPercentsWithTwoDecimals()
        {
            var summary = new TournamentWinGraphSummary();

            summary.IncrementWinnings(11.2346, 10);

            Assert.Equal(12.35, summary.RoiInPercents);
        }

        [Fact]
        public void AFreerollCountsButLeavesTheRoiAlone()
        {
            var summary = new TournamentWinGraphSummary();
            summary.IncrementWinnings(20, 10);

            summary.IncrementWinnings(5, 0);

            Assert.Equal(2, summary.TournamentsCount);
            Assert.Equal(100, summary.RoiInPercents);
            Assert.Equal(15, summary.NetWon);
        }

        [Fact]
        public void AFreerollBeforePaidTournamentsLeavesTheirAverageRoiAlone()
        {
            var summary = new TournamentWinGraphSummary();
            summary.IncrementWinnings(5, 0);

            summary.IncrementWinnings(20, 10);
            summary.IncrementWinnings(40, 10);

            // (1 + 3) / 2 = 2: the freeroll weighs nothing in the average.
            Assert.Equal(200, summary.RoiInPercents);
        }
    }
}
