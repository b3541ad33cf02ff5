/*
 * Picks the strongest poker hand from a set of cards. Evaluate tests hand types from straight
 * flush downward and returns the first that fits, with the deciding ranks packed into five numbers
 * by Hand. Compare orders two results by type and then by those numbers in turn. GetBest5 passes
 * any card set straight to Evaluate, while GetBest5Omaha uses Combinations to pair every two
 * pocket cards with every three board cards and keeps the highest result by Compare.
 * GetHoldemHandCardNum builds the single-bit card mask from a rank and a suit.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Finds the best poker hand in a set of cards. A card's bit in a card-set mask is
    /// suit * 13 + (rank - 2), so the 52 cards take the low 52 bits.
    /// </summary>
    public static class PokerHandEvaluator
    {
        public static ulong GetHoldemHandCardNum(int rank, Suits suit)
        {
            // Ranks 2 to 14 map to offsets 0 to 12 inside the suit's 13-bit block; an ace (14)
            // whose suit has ToRank() 1 sets bit 1 * 13 + 12 = 25.
            return 1UL << (suit.ToRank() * 13 + rank - 2);
        }

        public static ulong ToHoldemHandCardMask(Card card)
        {
            return card.Mask;
        }

        public static PokerHand GetBest5(List<Card> cards)
        {
            return Evaluate(cards);
        }

        /// <summary>
        /// Omaha plays exactly two pocket cards with three board cards (all of a shorter board).
        /// </summary>
        public static PokerHand GetBest5Omaha(List<Card> pocketCards, List<Card> boardCards)
        {
            PokerHand best = null;
            foreach (var pocket in Combinations(pocketCards, 2))
            {
                // A board of fewer than three cards is used whole, and an empty board yields one
                // empty subset, so only the two pocket cards are evaluated.
                foreach (var board in Combinations(boardCards, System.Math.Min(3, boardCards.Count)))
                {
                    var hand = Evaluate(pocket.Concat(board).ToList());
                    // Only a strictly better hand replaces the best one, so among equal hands the
                    // first found is kept; with fewer than two pocket cards no pair is produced
                    // and null is returned.
                    if (best == null || Compare(hand, best) > 0)
                        best = hand;
                }
            }

            return best;
        }

        /// <summary>
        /// The best hand of up to five cards among any number of cards. The card numbers hold each
        /// deciding rank once (for two pairs: high pair, low pair, kicker) and 0 where there is none.
        /// </summary>
        public static PokerHand Evaluate(List<Card> cards)
        {
            // GroupBy keeps the order in which suits first appear, so if two suits had five cards
            // each, the one seen first would be used.
            var flushCards = cards.GroupBy(c => c.Suit).Where(g => g.Count() >= 5).Select(g => g.ToList()).FirstOrDefault();
            if (flushCards != null)
            {
                // The straight flush is searched only among cards of the flush suit, so a straight
                // of mixed suits does not count here.
                var straightFlush = FindStraight(flushCards);
                if (straightFlush != null)
                    return Hand(PokerHands.StraightFlush, straightFlush, straightFlush.Select(c => c.Rank));
            }

            // Rank groups, the biggest first and, among equal sizes, the highest rank first.
            var groups = cards.GroupBy(c => c.Rank)
                .OrderByDescending(g => g.Count()).ThenByDescending(g => g.Key)
                .Select(g => g.ToList()).ToList();

            // A hand is checked for quads before a full house, and for a full house before a
            // flush, so each stronger type wins when several fit.
            if (groups[0].Count >= 4)
                return Grouped(PokerHands.Quads, groups, 4, 0);

            // A second group of three also serves as the pair: 8-8-8-5-5-5-2 sorts as eights,
            // fives, deuce and gives eights full of fives using two of the fives.
            if (groups[0].Count == 3 && groups.Count > 1 && groups[1].Count >= 2)
            {
                var pair = groups[1].Take(2).ToList();
                return Hand(PokerHands.FullHouse, groups[0].Concat(pair).ToList(), new[] { groups[0][0].Rank, pair[0].Rank });
            }

            if (flushCards != null)
            {
                // The flush is the five highest cards of that suit, and each of their ranks
                // becomes a tie-break number.
                var flush = flushCards.OrderByDescending(c => c.Rank).Take(5).ToList();
                return Hand(PokerHands.Flush, flush, flush.Select(c => c.Rank));
            }

            var straight = FindStraight(cards);
            if (straight != null)
                return Hand(PokerHands.Straight, straight, straight.Select(c => c.Rank));

            if (groups[0].Count == 3)
                return Grouped(PokerHands.Trips, groups, 3, 0);

            // With three pairs, such as K-K-9-9-4-4-A, the two highest pairs are used, and the
            // kicker is drawn from all remaining cards, so the ace beats the fours and the numbers
            // are K, 9, A.
            if (groups[0].Count == 2 && groups.Count > 1 && groups[1].Count == 2)
                return Grouped(PokerHands.TwoPairs, groups, 2, 2);

            if (groups[0].Count == 2)
                return Grouped(PokerHands.Pair, groups, 2, 0);

            // Every group holds one card here, so the highest card comes first and the next four
            // follow as kickers.
            return Grouped(PokerHands.HighCard, groups, 1, 0);
        }

        /// <summary>
        /// Takes firstCount cards of the top group and, when secondCount is above 0, that many
        /// cards of the next group. Each group's rank is recorded once, and the hand is then filled
        /// up to five cards with the highest remaining cards.
        /// </summary>
        private static PokerHand Grouped(PokerHands type, List<List<Card>> groups, int firstCount, int secondCount)
        {
            var made = groups[0].Take(firstCount).ToList();
            var ranks = new List<int> { groups[0][0].Rank };
            var rest = groups.Skip(1).ToList();
            if (secondCount > 0)
            {
                made.AddRange(rest[0].Take(secondCount));
                ranks.Add(rest[0][0].Rank);
                rest = rest.Skip(1).ToList();
            }

            // Takes 5 - made.Count kickers: 1 for quads or two pairs, 2 for trips, 3 for a pair
            // and 4 for high card; fewer cards simply yield fewer kickers, and equal kicker ranks
            // are each listed.
            var kickers = rest.SelectMany(g => g).OrderByDescending(c => c.Rank).Take(5 - made.Count).ToList();
            made.AddRange(kickers);
            ranks.AddRange(kickers.Select(c => c.Rank));
            return Hand(type, made, ranks);
        }

        /// <summary>
        /// The highest five-card run, highest card first; the ace also plays low in 5-4-3-2-A.
        /// </summary>
        private static List<Card> FindStraight(List<Card> cards)
        {
            // Tops run from ace (14) down to 5; rank 1 stands for the low ace, so top 5 looks for
            // 5, 4, 3, 2 and a card of rank 14.
            for (int top = 14; top >= 5; top--)
            {
                var run = new List<Card>();
                for (int rank = top; rank > top - 5; rank--)
                {
                    // One card per rank is enough, and the first one found in list order is taken.
                    var card = cards.FirstOrDefault(c => c.Rank == (rank == 1 ? 14 : rank));
                    if (card == null)
                        break;
                    run.Add(card);
                }

                if (run.Count == 5)
                    return run;
            }

            return null;
        }

        private static PokerHand Hand(PokerHands type, List<Card> cards, IEnumerable<int> ranks)
        {
            // Extra ranks are dropped and missing ones become 0: a full house passes two ranks, so
            // [10, 4] becomes 10, 4, 0, 0, 0.
            var r = ranks.Concat(Enumerable.Repeat(0, 5)).Take(5).ToArray();
            return new PokerHand
            {
                Type = type,
                Cards = cards,
                TopCardNmb = r[0],
                SecondCardNmb = r[1],
                ThirdCardNmb = r[2],
                FourthCardNmb = r[3],
                FifthCardNmb = r[4]
            };
        }

        internal static int Compare(PokerHand a, PokerHand b)
        {
            // The comparison runs left to right over the type and then the five numbers; because
            // the type is compared as an int, the PokerHands values must rise with hand strength.
            var x = new[] { (int)a.Type, a.TopCardNmb, a.SecondCardNmb, a.ThirdCardNmb, a.FourthCardNmb, a.FifthCardNmb };
            var y = new[] { (int)b.Type, b.TopCardNmb, b.SecondCardNmb, b.ThirdCardNmb, b.FourthCardNmb, b.FifthCardNmb };
            for (int i = 0; i < x.Length; i++)
            {
                if (x[i] != y[i])
                    return x[i].CompareTo(y[i]);
            }

            return 0;
        }

        /// <summary>
        /// Yields every subset of count cards in list order, recursing on the cards after position
        /// i; for example 4 pocket cards give 6 pairs. A count of 0 yields one empty list, and a
        /// count larger than the list yields nothing.
        /// </summary>
        private static IEnumerable<List<Card>> Combinations(List<Card> cards, int count)
        {
            if (count == 0)
            {
                yield return new List<Card>();
                yield break;
            }

            for (int i = 0; i <= cards.Count - count; i++)
            {
                foreach (var rest in Combinations(cards.Skip(i + 1).ToList(), count - 1))
                {
                    // Each inner list is newly built by the recursive call, so inserting the
                    // current card at the front changes no list belonging to another combination.
                    rest.Insert(0, cards[i]);
                    yield return rest;
                }
            }
        }
    }
}
