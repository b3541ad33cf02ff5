/*
 * Stateless helpers over card sequences that count suits, test ranks for pairs and repeats, keep
 * one card per rank, take the flop or turn prefix of a board, and render cards as a bit mask or as
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Poker
{
    public static class CardsExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ContainsSuitNmb(this IEnumerable<Card> en, int nmb)
        {
            // Counts each suit on its own, and a card of any other suit adds to no counter. The
            // match is exact, not "at least": for Ah Kh 5c, nmb 2 and nmb 1 both give true and nmb
            // 3 gives false, while an empty sequence gives true only for nmb 0.
            int hearts = 0, clubs = 0, diamonds = 0, spades = 0;

            foreach (var card in en)
            {
                if (card.Suit == Suits.Spades)
                {
                    spades++;
                    continue;
                }

                if (card.Suit == Suits.Hearts)
                {
                    hearts++;
                    continue;
                }

                if (card.Suit == Suits.Clubs)
                {
                    clubs++;
                    continue;
                }

                if (card.Suit == Suits.Diamonds)
                {
                    diamonds++;
                }
            }

            return hearts == nmb || clubs == nmb || diamonds == nmb || spades == nmb;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSuitStr(this IEnumerable<Card> cards)
        {
            return cards.SortAndAggregateToStr(card => card.Suit.ToAbbreviation());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsPair(this List<Card> listCards)
        {
            // Only exactly two cards of the same rank count, so three of a kind returns false.
            if (listCards.Count != 2) return false;
            return listCards[0].Rank == listCards[1].Rank;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsSuit(this List<Card> listCards)
        {
            // Reads only the first two cards, so the list needs at least two or the indexer
            // throws; any further cards are ignored.
            return listCards[0].Suit == listCards[1].Suit;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AllCardsDifferent(this IEnumerable<Card> cards)
        {
            // The sequence is materialized once because it is read twice; the test is on rank
            // alone, and an empty input gives true since 0 equals 0.
            var list = cards.ToList();
            return list.Select(card => card.Rank).Distinct().Count() == list.Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ContainsCardNumber(this IEnumerable<Card> cards, int nmb)
        {
            return cards.FirstOrDefault(c => c.Rank == nmb) != null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Card> SelectDistictCards(this IEnumerable<Card> cards)
        {
            var list = cards.ToList();
            // For each rank the first matching card in list order is kept, so Ah Kd As yields Ah
            // and Kd; the query stays lazy over the captured list.
            return list.Select(card => card.Rank).Distinct().Select(n => list.First(c => c.Rank == n));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<int> GetCardValuesSorted(this IEnumerable<Card> cards)
        {
            return cards.OrderByDescending(card => card.Rank).Select(card => card.Rank);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ulong ToHoldemHandCardsMask(this IEnumerable<Card> cards)
        {
            // A null sequence gives the same empty mask as no cards.
            if (cards == null)
                return 0L;

            ulong d = 0L;
            
            foreach(var c in cards)
            {
                // OR-ing makes the result independent of card order, and a repeated card sets no
                // new bit.
                d |= PokerHandEvaluator.ToHoldemHandCardMask(c);
            }

            return d;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToCardsString(this IEnumerable<Card> cards)
        {
            return cards.AggregateToStr(x => x.Abbreviation);
        }
        
        #region getHudCardNmb

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Card> FlopCards(this IEnumerable<Card> cards)
        {
            // This assumes board cards come in dealing order; with fewer than three cards, Take
            // returns what there is.
            return cards.Take(3);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Card> TurnCards(this IEnumerable<Card> cards)
        {
            return cards.Take(4);
        }
        

        #endregion
    }
}
