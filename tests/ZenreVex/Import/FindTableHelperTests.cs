using Xunit;
using ZenreVex.Import;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Import
{
    public class FindTableHelperTests
    {
        // A window title matches a hand's table name unless what follows the name shows another
        // table of the same name: digits right after it, a small number after a space, or a number
        // after a dash on WPN. A room's table windows are searched by the class its enum names.
        [Fact]
        public void TitleMatchesTheTableUnlessANumberNamesAnotherOne()
        {
            var helper = new FindTableHelper();

            Assert.False(helper.IsTableMatch("Aurora", Rooms.IPoker, "Aurora1 - NL Holdem"));
            Assert.True(helper.IsTableMatch("Aurora", Rooms.PokerStars, "Aurora1 - NL Holdem"));
            Assert.False(helper.IsTableMatch("Aurora", Rooms.IPoker, "Aurora 5 - NL Holdem"));
            Assert.True(helper.IsTableMatch("Aurora", Rooms.IPoker, "Aurora 150 - NL Holdem"));
            Assert.True(helper.IsTableMatch("Aurora 5", Rooms.IPoker, "Aurora 5 (6 max)"));
            Assert.False(helper.IsTableMatch("Aurora", Rooms.WinningPokerNetwork, "Aurora - 3"));
            Assert.False(helper.IsTableMatch("Borealis", Rooms.IPoker, "Aurora 150 - NL Holdem"));

            Assert.Equal("PokerStarsTableFrameClass", Rooms.PokerStars.GetClassName());
            Assert.Null(Rooms.Baazi.GetClassName());
        }
    }
}
