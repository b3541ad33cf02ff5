/*
 * Checks Card parsing and its helpers. Cards are read from rank-then-suit text, and a ten may be
 * written with two digits. Equality rests on rank and suit, ordering is by rank and then suit, and
 * each card has one bit in a 52-bit mask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Parse
{
    public class CardTests
    {
        [Fact]
        public void CardsAreReadFromHandHistoryText()
        {
            var ten = Card.TryParse("Td");
            // T stands for rank 10, and the text form turns back into "Td".
            Assert.Equal(10, ten.Rank);
            Assert.Equal(Suits.Diamonds, ten.Suit);
            Assert.Equal("Td", ten.ToString());
            Assert.Equal("T", ten.RankAbbreviation);
            Assert.False(ten.IsBlind());

            Assert.Equal("AhKs2c", "AhKs2c".GetCards().ToCardsString());
            // ReadCardTenAsDigit takes a ten written as two digits and gives the same card that
            // "Th" parses to.
            Assert.Equal(Card.TryParse("Th"), new StringReader("10h").ReadCardTenAsDigit());
        }

        // Only an uppercase rank and a lowercase suit make a card.
        [Fact]
        public void BadCardTextIsRejected()
        {
            Assert.Null(Card.TryParse("ah"));
            Assert.False(Card.TryParse("AH", out _));
            Assert.False(Card.TryParse('X', 'h', out _));
            Assert.Throws<ArgumentException>(() => "AhXs".GetCards());

            // Reading stops at the bad "1s": the call fails, yet the Ah read before it stays in
            // the list.
            Assert.False("Ah1s".TryReadCards(out var read));
            Assert.Single(read);
        }

        [Fact]
        public void CardsCompareByRankThenSuitAndEqualByRankAndSuit()
        {
            var parsed = Card.TryParse("Ah");
            // The ace is rank 14. A card built from rank and suit equals the parsed one and has
            // the same mask.
            var unfilled = Card.UnfilledCard(14, Suits.Hearts);
            Assert.Equal(parsed, unfilled);
            Assert.Equal(parsed.Mask, unfilled.Mask);

            var sorted = "AhAd2s".GetCards().OrderBy(c => c).ToCardsString();
            // Ranks sort upward and, at equal rank, Ad comes before Ah, giving "2sAdAh".
            Assert.Equal("2sAdAh", sorted);
        }

        // The card-set mask gives each of the 52 cards its own bit.
        [Fact]
        public void EveryCardHasItsOwnMaskBit()
        {
            var deck = new List<Card>();
            foreach (var rank in "AKQJT98765432")
                foreach (var suit in "shdc")
                    deck.Add(Card.TryParse(rank.ToString() + suit));

            ulong mask = deck.ToHoldemHandCardsMask();
            int bits = 0;
            // Each pass clears the lowest set bit, so the loop counts set bits; a count of 52
            // means no two cards share a bit.
            for (; mask != 0; mask &= mask - 1)
                bits++;
            Assert.Equal(52, bits);
            // A repeated card adds nothing, so two aces of spades give that one card's mask.
            Assert.Equal(deck[0].Mask, deck.Take(1).Concat(deck.Take(1)).ToHoldemHandCardsMask());
        }
    }
}
