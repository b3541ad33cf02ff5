/*
 * Decides whether the hero's hole cards make exactly one pair that counts for the hero, then
 * classifies that pair against the board and ranks its kicker. GetPairType filters out hands where
 * the board alone plays or the hero holds more than a pair. When the board is paired, it
 * re-evaluates the hero's cards against the board, then hands the resulting pair to the static
 * PairType and KickerIndex helpers. Every early exit returns a default PairEvalRes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex
{
    public class PairEvaluate : IPairEvaluate
    {
        /// <summary>
        /// Hole cards; intersected with the evaluated hand to find which of them take part in it.
        /// </summary>
        private readonly List<Card> _heroCards;

        /// <summary>
        /// Evaluated hand passed in as pokerHand; its Cards are compared with the hole cards.
        /// </summary>
        private readonly PokerHand _heroHand;

        private readonly PokerHand _boardHand;

        private readonly PokerHand _fullCombination;


        public PairEvaluate(List<Card> heroCards, PokerHand pokerHand, PokerHand boardHand)
        {
            _heroCards = heroCards;

            this._heroHand = pokerHand;
            this._boardHand = boardHand;
        }

        public PairEvalRes GetPairType()
        {
            var pairRes = new PairEvalRes();

            // A board that is a straight or better on its own, except a full house, leaves no pair
            // to report.
            if (_boardHand.Type.MoreOrEqualThen(PokerHands.Straight) && _boardHand.Type != PokerHands.FullHouse)
            {
                return pairRes;
            }

            if (_heroHand.Type != PokerHands.Pair && _heroHand.Type != PokerHands.TwoPairs)
            {
                // Besides a pair or two pairs, only a full house built with a pocket pair goes on.
                if (_heroHand.Type != PokerHands.FullHouse || !_heroCards.IsPair())
                {
                    return pairRes;
                }
            }

            // Hole cards that are part of the evaluated hand; none means the board plays alone.
            List<Card> chCards = _heroCards.Intersect(_heroHand.Cards.ToList()).ToList();
            if (chCards.Count == 0)
            {
                return pairRes;
            }

            bool isPocket = chCards.IsPair();
            // On a two-pair board, hole cards all ranked below the board's lower pair don't count.
            if (_boardHand.Type == PokerHands.TwoPairs && _boardHand.SecondCardNmb > chCards.Max(c => c.Rank))
            {
                return pairRes;
            }

            var ph = this._heroHand;

            if (_boardHand.Type.MoreOrEqualThen(PokerHands.Pair))
            {
                // With a paired board the hand is rebuilt from the board's distinct cards plus the
                // used hole cards, so the board's own pair drops out and only a pair involving the
                // hero remains.
                ph = PokerHandEvaluator.Evaluate(_boardHand.Cards.SelectDistictCards().Union(chCards).ToList());
            }
            else if (_heroHand.Type.MoreOrEqualThen(PokerHands.TwoPairs))
            {
                return pairRes;
            }

            if (ph.Type != PokerHands.Pair)
            {
                return pairRes;
            }

            pairRes.IsPair = true;
            pairRes.PairType = PairType(ph, _boardHand.Cards, isPocket);
            // A pocket pair always gets kicker index 1, and a null kicker index becomes 14.
            pairRes.KickerIndex = isPocket ? 1 : KickerIndex(ph, chCards) ?? 14;

            if (_heroHand.Type == PokerHands.FullHouse)
            {
                pairRes.KickerIndex = 1;
            }

            return pairRes;
        }

        public static PairTypes PairType(PokerHand pokerHand, List<Card> boardCards, bool isPocket)
        {
            var listOfValues = boardCards.GetCardValuesSorted().Distinct().ToList();
            var topCardBoard = listOfValues.ElementAt(0);
            var nextCardBoard = listOfValues.Count > 1 ? listOfValues.ElementAt(1) : 0;

            // Element 0 is taken as the highest board rank; with a single board rank the next rank
            // is 0. For example, on board K 9 4 a pair of 9s is middle, a pair of 5s is low, and
            // kings or aces are top (over for a pocket pair).
            if (pokerHand.TopCardNmb >= topCardBoard)
            {
                return isPocket ? PairTypes.OverPair : PairTypes.TopPair;
            }

            if (pokerHand.TopCardNmb < topCardBoard && pokerHand.TopCardNmb >= nextCardBoard)
            {
                // A pair between the two highest board ranks counts as middle only from 7 up;
                // lower ones fall through to low.
                if (pokerHand.TopCardNmb >= 7)
                {
                    return isPocket ? PairTypes.PocketMiddlePair : PairTypes.MiddlePair;
                }
            }

            if (pokerHand.TopCardNmb < nextCardBoard || pokerHand.TopCardNmb <= 6)
            {
                return isPocket ? PairTypes.PocketLowPair : PairTypes.LowPair;
            }

            throw new Exception("Can't determine pair type");
        }

        public static int? KickerIndex(PokerHand pokerHand, List<Card> heroCardsInHand)
        {
            // The kicker is the first used hole card whose rank differs from the pair; a single
            // hole card on the pair gives null.
            var kicker = heroCardsInHand.FirstOrDefault(c => c.Rank != pokerHand.TopCardNmb);

            if (kicker == null && heroCardsInHand.Count == 1)
            {
                return null;
            }

            var kickerNumber = kicker?.Rank ?? pokerHand.SecondCardNmb;

            // The result is the kicker's position among the ranks from ace down that are not
            // already in the hand, so 1 is the best kicker still possible. For example, with 9, 7
            // and 2 left in the hand and a king kicker, the candidates are A K Q J T 8 6 5 4 3 and
            // the result is 2.
            var lst = new List<int> {pokerHand.TopCardNmb, pokerHand.SecondCardNmb, pokerHand.ThirdCardNmb, pokerHand.FourthCardNmb, pokerHand.FifthCardNmb};
            if (lst.Contains(kickerNumber))
            {
                lst.RemoveAll(x => x == kickerNumber); // delete kicker card from list 
            }

            return new List<int> {14, 13, 12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2}.Except(lst).ToList().IndexOf(kickerNumber) + 1;
        }

        public static bool HasPairedCards(List<Card> boardCards)
        {
            // True only when exactly one card repeats: a single pair on the board gives 1, while
            // trips or two pairs give 2.
            return boardCards.Count - boardCards.SelectDistictCards().Count() == 1;
        }
    }
}
