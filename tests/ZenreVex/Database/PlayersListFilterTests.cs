using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Database
{
    // The players list's tournaments filter takes ROI in percent, as every screen shows it, and a
    // player with no finished tournament (no ROI yet) counts as 0 there.
    public class PlayersListFilterTests
    {
        [Fact]
        public void TheTournamentsFilterReadsRoiInPercentAndAPlayerWithoutFinishedTournamentsAsZero()
        {
            // A row looks its notes up through the providers DatabaseModule registers.
            if (!Workflow.IsInitialized<AliasNotesProvider>())
                Workflow.RegisterInstance(new AliasNotesProvider(Workflow.Get<PlayerNotesProvider>()));
            var summary = new PlayerWinningsSummary();
            summary.TournamentsWinData.HandsCount = 200;
            var player = new PlayerInListViewModel(new PlayerHandsData { Player = "fish".ToNicknameRoom(Rooms.PokerStars), WinningsSummary = summary }, null);
            var filter = new PlayersTournametnsFilter { HandsRange = new Range(100, double.PositiveInfinity) };
            Assert.True(player.HitsFilter(filter));

            summary.TournamentsWinData.OnFinishedTournament(15, 10);
            filter.RoiRange = new Range(20, double.PositiveInfinity);
            Assert.True(player.HitsFilter(filter));
            filter.RoiRange = new Range(60, double.PositiveInfinity);
            Assert.False(player.HitsFilter(filter));
        }
    }
}
