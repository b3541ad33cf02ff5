using Xunit;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Common
{
    public class PlayerAliasViewModelTests
    {
        // Adding a player after load recounts the title and marks the alias for saving; loading
        // itself does not.
        [Fact]
        public void AddingAPlayerRetitlesAndMarksTheAliasChanged()
        {
            var alias = new PlayerAlias { Id = 1, Name = "regs" };
            alias.Players.Add("hero".ToNicknameRoom(Rooms.PokerStars));
            var viewModel = new PlayerAliasViewModel(alias);
            Assert.False(viewModel.IsChanged);

            viewModel.Players.Add("villain".ToNicknameRoom(Rooms.PokerStars));

            Assert.Equal("regs (2)", viewModel.Title);
            Assert.True(viewModel.IsChanged);
        }
    }
}
