using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// One layer of the pot at showdown: the players who can win it and the board that was known
    /// when the last of them went all-in.
    /// </summary>
    public class SidePotData
    {
        public double PotSize;

        public List<string> Pretenders;

        public string Board;

        /// <summary>
        /// Null when the all-in came preflop.
        /// </summary>
        public List<Card> BoardCards;
    }

    public class AllinEvPlayerData
    {
        public string Nickname;

        public IPocketCards Cards;

        /// <summary>
        /// The share of all pots the player could expect from the all-in, in money.
        /// </summary>
        public double AllinEv;

        /// <summary>
        /// The player's share of the main pot over all runouts, 0..1; a tie counts as a part win.
        /// </summary>
        public double WinChance;
    }

    /// <summary>
    /// All-in EV: each side pot is shared among its contenders by their equity over every way the
    /// rest of the board can fall (dead cards are all the contenders' pocket cards and the pot's
    /// board). When there are more than MaxRunouts ways, MaxRunouts of them are drawn with a fixed
    /// seed, so a hand always gives the same result.
    /// </summary>
    public static class AllinEvHelperNew
    {
        private const int MaxRunouts = 1000;

        public static List<AllinEvPlayerData> CalculateAllinEvHoldem(List<AllinEvPlayerData> players, List<SidePotData> sidePots)
        {
            return Calculate(players, sidePots, (pocket, board) => PokerHandEvaluator.Evaluate(pocket.Concat(board).ToList()));
        }

        public static List<AllinEvPlayerData> CalculateAllinEvOmaha(List<AllinEvPlayerData> players, List<SidePotData> sidePots)
        {
            return Calculate(players, sidePots, PokerHandEvaluator.GetBest5Omaha);
        }

        private static List<AllinEvPlayerData> Calculate(List<AllinEvPlayerData> players, List<SidePotData> sidePots, Func<List<Card>, List<Card>, PokerHand> evaluate)
        {
            var deadCards = players.SelectMany(x => x.Cards.Cards).ToList();
            for (int potIndex = 0; potIndex < sidePots.Count; potIndex++)
            {
                SidePotData pot = sidePots[potIndex];
                List<Card> board = pot.BoardCards ?? new List<Card>();
                List<Card> deck = Deck().Where(x => !deadCards.Contains(x) && !board.Contains(x)).ToList();
                List<AllinEvPlayerData> contenders = players.Where(x => pot.Pretenders.Contains(x.Nickname)).ToList();

                var shares = new double[contenders.Count];
                int runoutsCount = 0;
                foreach (List<Card> runout in Runouts(deck, 5 - board.Count))
                {
                    List<Card> fullBoard = board.Concat(runout).ToList();
                    long[] strengths = contenders.Select(x => Strength(evaluate(x.Cards.Cards, fullBoard))).ToArray();
                    long best = strengths.Max();
                    int winnersCount = strengths.Count(x => x == best);
                    for (int i = 0; i < contenders.Count; i++)
                        if (strengths[i] == best)
                            shares[i] += 1.0 / winnersCount;
                    runoutsCount++;
                }

                for (int i = 0; i < contenders.Count; i++)
                {
                    contenders[i].AllinEv += pot.PotSize * shares[i] / runoutsCount;
                    if (potIndex == 0)
                        contenders[i].WinChance = shares[i] / runoutsCount;
                }
            }

            return players;
        }

        /// <summary>
        /// Orders hands as PokerHandEvaluator does: the type first, then the deciding ranks.
        /// </summary>
        private static long Strength(PokerHand hand)
        {
            long strength = (long)hand.Type;
            foreach (int rank in new[] { hand.TopCardNmb, hand.SecondCardNmb, hand.ThirdCardNmb, hand.FourthCardNmb, hand.FifthCardNmb })
                strength = strength * 15 + rank;
            return strength;
        }

        private static IEnumerable<Card> Deck()
        {
            foreach (Suits suit in new[] { Suits.Diamonds, Suits.Clubs, Suits.Spades, Suits.Hearts })
                for (int rank = 2; rank <= 14; rank++)
                    yield return Card.UnfilledCard(rank, suit);
        }

        private static IEnumerable<List<Card>> Runouts(List<Card> deck, int count)
        {
            if (CombinationsCount(deck.Count, count) <= MaxRunouts)
            {
                var indexes = Enumerable.Range(0, count).ToArray();
                while (true)
                {
                    yield return indexes.Select(x => deck[x]).ToList();

                    int i = count - 1;
                    while (i >= 0 && indexes[i] == deck.Count - count + i)
                        i--;
                    if (i < 0)
                        yield break;

                    indexes[i]++;
                    for (int j = i + 1; j < count; j++)
                        indexes[j] = indexes[j - 1] + 1;
                }
            }

            var random = new Random(0);
            for (int n = 0; n < MaxRunouts; n++)
            {
                var cards = new List<Card>(deck);
                var runout = new List<Card>();
                for (int i = 0; i < count; i++)
                {
                    int index = random.Next(cards.Count);
                    runout.Add(cards[index]);
                    cards.RemoveAt(index);
                }

                yield return runout;
            }
        }

        private static double CombinationsCount(int n, int k)
        {
            double result = 1;
            for (int i = 0; i < k; i++)
                result = result * (n - i) / (i + 1);
            return result;
        }
    }
}
