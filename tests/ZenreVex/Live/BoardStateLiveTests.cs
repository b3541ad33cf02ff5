/*
 * Checks BoardStateLive after a single deal that carries the whole board. Each street's cards are
 * sliced from that one string. CompareOrThrow passes only when both boards are empty or hold the
 * same cards, and throws otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalriVo;
using Xunit;
using ZenreVex.Live.Entities;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Live
{
    public class BoardStateLiveTests
    {
        /// <summary>
        /// One river deal holds every card at once, and each street's cards are taken from it by
        /// position.
        /// </summary>
        private static BoardStateLive Dealt(string board)
        {
            var state = new BoardStateLive();
            state.HandleDeal(new DealLive { Street = Street.River, Board = board });
            return state;
        }

        private static string Text(List<Card> cards) => string.Concat(cards.Select(x => x.Abbreviation));

        [Fact]
        public void ADealtBoardGivesEachStreetItsCards()
        {
            // Five cards give a flop of AcAd7c, a turn of Ks and a river of 2c. Board cards are
            // cumulative, while street cards hold only that street's cards.
            var state = Dealt("AcAd7cKs2c");

            Assert.Equal("AcAd7c", Text(state.GetBoardCards(Streets.Flop)));
            Assert.Equal("AcAd7cKs", Text(state.GetBoardCards(Streets.Turn)));
            Assert.Equal("AcAd7c", Text(state.GetStreetCards(Streets.Flop)));
            Assert.Equal("Ks", Text(state.GetStreetCards(Streets.Turn)));
            Assert.Equal("2c", Text(state.GetStreetCards(Streets.River)));
            // Preflop has no board cards, so asking for them throws instead of returning an empty
            // list.
            Assert.Throws<InvalidOperationException>(() => state.GetStreetCards(Streets.Preflop));
        }

        [Fact]
        public void BoardsMatchOnlyWhenBothAreEmptyOrHoldTheSameCards()
        {
            Dealt("AcAd7c").CompareOrThrow(Dealt("AcAd7c"));
            new BoardStateLive().CompareOrThrow(new BoardStateLive());

            // A three-card board fails against a four-card one, and so does an empty board against
            // a dealt one.
            Assert.Throws<InvalidHandLiveDataException>(() => Dealt("AcAd7c").CompareOrThrow(Dealt("AcAd7cKs")));
            Assert.Throws<InvalidHandLiveDataException>(() => new BoardStateLive().CompareOrThrow(Dealt("AcAd7c")));
        }
    }
}
