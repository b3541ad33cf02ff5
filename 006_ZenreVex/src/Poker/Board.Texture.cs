using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Board texture per street, as BoardToMaskConverter turns it into flags: the distinct ranks
    /// from the highest down (so the second or third may be missing on a paired board), pairing
    /// shapes, suit counts and how closely the ranks run. Street boards are the first three, four
    /// or five cards.
    /// </summary>
    public partial class Board
    {
        public bool IsEmptyOnStreet(Streets street) => Cards.Count < CardsOnStreet(street);

        public List<Card> FlopBoardCards => StreetCards(Streets.Flop);

        public List<Card> TurnBoardCards => StreetCards(Streets.Turn);

        public List<Card> RiverBoardCards => StreetCards(Streets.River);

        public Card FlopHighCard => DistinctRank(FlopBoardCards, 0);

        public Card FlopSecondCard => DistinctRank(FlopBoardCards, 1);

        public Card FlopThirdCard => DistinctRank(FlopBoardCards, 2);

        public bool IsFlopXXX => RankShape(FlopBoardCards).SequenceEqual(new[] { 3 });

        /// <summary>
        /// Two flop cards share a rank (but not three): pairRank is that rank, otherRank the third
        /// card's.
        /// </summary>
        public bool IsFlopPaired(out int pairRank, out int otherRank)
        {
            var groups = FlopBoardCards.GroupBy(x => x.Rank).ToList();
            var pair = groups.FirstOrDefault(x => x.Count() == 2);
            pairRank = pair?.Key ?? 0;
            otherRank = pair == null ? 0 : groups.First(x => x.Count() == 1).Key;
            return pair != null;
        }

        public bool IsFlop3f => MaxOfOneSuit(FlopBoardCards) >= 3;

        public bool IsFlop2f => MaxOfOneSuit(FlopBoardCards) >= 2;

        /// <summary>
        /// Rank gap between the highest and the middle flop card (0 when they pair, 1 when they
        /// connect).
        /// </summary>
        public int GapFlop1 => RanksDescending(FlopBoardCards)[0] - RanksDescending(FlopBoardCards)[1];

        /// <summary>
        /// Rank gap between the middle and the lowest flop card.
        /// </summary>
        public int GapFlop2 => RanksDescending(FlopBoardCards)[1] - RanksDescending(FlopBoardCards)[2];

        public Card TurnCard => Cards[3];

        public Card TurnHighCard => DistinctRank(TurnBoardCards, 0);

        public Card TurnSecondCard => DistinctRank(TurnBoardCards, 1);

        public bool IsTurnOverCard => FlopBoardCards.All(x => x.Rank < TurnCard.Rank);

        public bool IsTurnXXYZ => RankShape(TurnBoardCards).SequenceEqual(new[] { 2, 1, 1 });

        public bool IsTurnXXYY => RankShape(TurnBoardCards).SequenceEqual(new[] { 2, 2 });

        public bool IsTurnXXXY => RankShape(TurnBoardCards).SequenceEqual(new[] { 3, 1 });

        public bool IsTurnXXXX => RankShape(TurnBoardCards).SequenceEqual(new[] { 4 });

        public bool IsTurn2f => MaxOfOneSuit(TurnBoardCards) >= 2;

        public bool IsTurnBoard3f => MaxOfOneSuit(TurnBoardCards) >= 3;

        public bool IsTurnBoard4f => MaxOfOneSuit(TurnBoardCards) >= 4;

        public bool IsTurnBoardRainbow => TurnBoardCards.Select(x => x.Suit).Distinct().Count() == 4;

        /// <summary>
        /// Four turn cards of four ranks in a row (the ace also low).
        /// </summary>
        public bool IsTurnBoard4s => HasRun(TurnBoardCards, 4, 4);

        /// <summary>
        /// Four turn cards of four ranks in five: a run with one rank missing inside.
        /// </summary>
        public bool IsTurnBoardInARowWith1Gap => HasRun(TurnBoardCards, 4, 5) && !IsTurnBoard4s;

        /// <summary>
        /// The smallest rank gap between neighbouring distinct turn ranks; 0 when all four share a
        /// rank.
        /// </summary>
        public int MinNonZeroGapTurn
        {
            get
            {
                var ranks = TurnBoardCards.Select(x => x.Rank).Distinct().OrderByDescending(x => x).ToList();
                return ranks.Count < 2 ? 0 : ranks.Zip(ranks.Skip(1), (a, b) => a - b).Min();
            }
        }

        public Card RiverCard => Cards[4];

        public Card RiverHighCard => DistinctRank(RiverBoardCards, 0);

        public Card RiverSecondCard => DistinctRank(RiverBoardCards, 1);

        public bool IsRiverOvercard => TurnBoardCards.All(x => x.Rank < RiverCard.Rank);

        public bool IsRiverXXYYZ => RankShape(RiverBoardCards).SequenceEqual(new[] { 2, 2, 1 });

        public bool IsRiverXXXYZ => RankShape(RiverBoardCards).SequenceEqual(new[] { 3, 1, 1 });

        public bool IsRiverXXXYY => RankShape(RiverBoardCards).SequenceEqual(new[] { 3, 2 });

        public bool IsRiverXXXXY => RankShape(RiverBoardCards).SequenceEqual(new[] { 4, 1 });

        public bool IsRiverBoard3f => MaxOfOneSuit(RiverBoardCards) >= 3;

        public bool IsRiverBoard4f => MaxOfOneSuit(RiverBoardCards) >= 4;

        public bool IsRiverBoard5f => MaxOfOneSuit(RiverBoardCards) >= 5;

        /// <summary>
        /// Five river cards of five ranks in a row: a straight on the board (the wheel too).
        /// </summary>
        public bool IsRiver5s => HasRun(RiverBoardCards, 5, 5);

        /// <summary>
        /// Four river cards of four ranks in a row.
        /// </summary>
        public bool IsRiverBoard4s => HasRun(RiverBoardCards, 4, 4);

        /// <summary>
        /// Four river cards of four ranks in five, with one rank missing inside, and no four in a
        /// row.
        /// </summary>
        public bool IsRiverBoardInARowWith1Gap => HasRun(RiverBoardCards, 4, 5) && !IsRiverBoard4s;

        private static int CardsOnStreet(Streets street) => street == Streets.Flop ? 3 : street == Streets.Turn ? 4 : street == Streets.River ? 5 : 0;

        private List<Card> StreetCards(Streets street) => Cards.Take(CardsOnStreet(street)).ToList();

        private static List<int> RanksDescending(List<Card> cards) => cards.Select(x => x.Rank).OrderByDescending(x => x).ToList();

        /// <summary>
        /// The card of the index-th highest distinct rank, or null when there are fewer ranks.
        /// </summary>
        private static Card DistinctRank(List<Card> cards, int index) =>
            cards.GroupBy(x => x.Rank).OrderByDescending(x => x.Key).Select(x => x.First()).ElementAtOrDefault(index);

        /// <summary>
        /// How many cards each rank has, the largest first: 2, 1, 1 is one pair among four cards.
        /// </summary>
        private static IEnumerable<int> RankShape(List<Card> cards) => cards.GroupBy(x => x.Rank).Select(x => x.Count()).OrderByDescending(x => x).ToList();

        private static int MaxOfOneSuit(List<Card> cards) => cards.GroupBy(x => x.Suit).Max(x => x.Count());

        /// <summary>
        /// Some count distinct ranks of the cards lie within span consecutive ranks; an ace counts
        /// as 1 as well as 14.
        /// </summary>
        private static bool HasRun(List<Card> cards, int count, int span)
        {
            var ranks = cards.Select(x => x.Rank).Distinct().ToList();
            if (ranks.Contains(14))
                ranks.Add(1);
            ranks.Sort();
            for (int i = 0; i + count - 1 < ranks.Count; i++)
                if (ranks[i + count - 1] - ranks[i] < span)
                    return true;
            return false;
        }
    }
}
