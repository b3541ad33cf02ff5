/*
 * Checks LastHandsProvider, which collects hands published through HandAutoImported on the shared
 * event aggregator. It returns a player's hands newest first, up to the given count, and the
 * known-cards list keeps only hands where the player's pocket cards are set. Players are matched
 * by nickname and room.
 */
using System;
using System.Collections.Generic;
using Common;
using Xunit;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.DataView
{
    // The last hands of a player are the auto-imported hands he sat in, newest first; the
    // known-cards list keeps those where his cards showed.
    public class LastHandsProviderTests
    {
        private static Hand ImportedHand(DateTime datePlayed, params PlayerInHand[] players)
        {
            var hand = new Hand { Room = Rooms.PokerStars, Currency = Currencies.Dollar, DatePlayed = datePlayed, Players = new List<PlayerInHand>(players) };
            // Publishing on the global aggregator reaches every subscribed listener, including the
            // provider created before this call.
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Publish(hand);
            return hand;
        }

        private static PlayerAliasKey Player(string nickname, Rooms room = Rooms.PokerStars)
            => PlayerAliasKey.FromSinglePlayer(new NicknameRoom { Nickname = nickname, Room = room });

        [Fact]
        public void LastHandsAreThePlayersImportedHandsNewestFirst()
        {
            // The provider must exist before any hand is published, or it would not receive them.
            var provider = new LastHandsProvider();
            var start = new DateTime(2026, 1, 1);
            // The prefixed nicknames keep hands published by other tests on the same aggregator
            // out of these lists.
            Hand older = ImportedHand(start, new PlayerInHand { Nickname = "lhp-a" }, new PlayerInHand { Nickname = "lhp-b" });
            Hand newer = ImportedHand(start.AddMinutes(1), new PlayerInHand { Nickname = "lhp-a", PocketCards = new PocketCardsHoldem("AhKs") });

            Assert.Equal(new[] { newer, older }, provider.GetLastHands(Player("lhp-a"), 10));
            Assert.Equal(new[] { newer }, provider.GetLastHands(Player("lhp-a"), 1));
            Assert.Equal(new[] { newer }, provider.GetLastHandsKnownCards(Player("lhp-a"), 10));
            Assert.Equal(new[] { older }, provider.GetLastHands(Player("lhp-b"), 10));
            // The same nickname in another room is a different player and has no hands.
            Assert.Empty(provider.GetLastHands(Player("lhp-a", Rooms.Unrecognized), 10));
            // Keeps the provider reachable until the asserts above have run.
            GC.KeepAlive(provider);
        }
    }
}
