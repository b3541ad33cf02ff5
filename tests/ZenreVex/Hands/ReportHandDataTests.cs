using Xunit;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Hands
{
    public class ReportHandDataTests
    {
        // The two-bit field holds the count minus two, so four or more players read back as
        // written.
        [Theory]
        [InlineData(2, PlayersCountOnFlop.Two)]
        [InlineData(3, PlayersCountOnFlop.Three)]
        [InlineData(7, PlayersCountOnFlop.FourOrMore)]
        public void PlayersCountOnFlopIsStoredAndReadBack(int playersOnFlop, PlayersCountOnFlop expected)
        {
            var data = new ReportHandData { PlayersCountOnFlop = PlayersCountOnFlopHelper.ToPlayersCountOnFlop(playersOnFlop) };
            Assert.Equal(expected, data.PlayersCountOnFlop);
        }
    }
}
