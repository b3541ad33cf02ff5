/*
 * Splits the two boards of a hand run twice into a shared base board and each run's own remaining
 * cards.
 */
using Xunit;
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.DataView
{
    // A hand plot of a hand run twice shows the shared board once and each run's own cards.
    public class RunItTwiceHandPlotInfoTests
    {
        [Fact]
        public void SharedCardsBecomeTheBaseBoard()
        {
            var info = RunItTwiceHandPlotInfo.FromRunItTwiceBoard(new RunItTwiceBoard("AhKd2c7s8s", "AhKd2c9h3d", Streets.Flop));

            // The common leading cards AhKd2c form the base, and each run keeps only the cards
            // after them.
            Assert.Equal("AhKd2c", info.BaseBoard);
            Assert.Equal("7s8s", info.FirstRunCards);
            Assert.Equal("9h3d", info.SecondRunCards);
        }

        [Fact]
        public void RunsWithNothingInCommonKeepAllTheirCards()
        {
            var info = RunItTwiceHandPlotInfo.FromRunItTwiceBoard(new RunItTwiceBoard("7s8s", "9h3d", Streets.Flop));

            // With nothing in common the base board is an empty string, not null.
            Assert.Equal("", info.BaseBoard);
            Assert.Equal("7s8s", info.FirstRunCards);
            Assert.Equal("9h3d", info.SecondRunCards);
        }
    }
}
