using System;
using System.Collections.Generic;
using Common;
using Xunit;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Database
{
    // The players repository follows auto-imported hands, counting each once. (Hands with
    // players need ConfigCurrencies, which a test cannot set up, so the hand here has none.)
    public class PlayersRepositoryTests
    {
        [Fact]
        public void AutoImportedHandIsCounted()
        {
            var repository = new PlayersRepository();

            var hand = new Hand { Room = Rooms.PokerStars, DatePlayed = new DateTime(2026, 1, 1), Players = new List<PlayerInHand>() };
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Publish(hand);

            Assert.Equal(1, repository.CashHandsCount);
            Assert.Equal(0, repository.TourneyHandsCount);
            GC.KeepAlive(repository);
        }
    }
}
