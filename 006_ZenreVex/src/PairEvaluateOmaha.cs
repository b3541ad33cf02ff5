/*
 * Decides whether an Omaha made hand counts as a pair-like holding and grades it. Evaluate splits
 * the hand's cards into the two pocket cards and the board cards used. A hand qualifies if it is a
 * plain pair, two pair with a pocket pair, a pocket pair with board trips, or one pair plus a
 * paired board. For qualifying hands it fills the result's pair type and kicker index through
 * PairEvaluate helpers, using IsTrips and IsPair as rank tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Poker;

namespace ZenreVex
{
    public class PairEvaluateOmaha
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PairEvalRes Evaluate(List<Card> pocketCards, List<Card> boardCards, PokerHand pokerHand)
        {
            PairEvalRes res = new PairEvalRes();

            // Straights and stronger return an empty result, except a full house, which can still
            // be a pocket pair over trips on the board.
            if (pokerHand.Type >= PokerHands.Straight && pokerHand.Type != PokerHands.FullHouse)
                return res;

            List<Card> pocketCardsInHand = pocketCards.Where(x => pokerHand.Cards.Contains(x)).ToList();
            // An Omaha hand must use exactly two pocket cards, so any other count is rejected.
            if (pocketCardsInHand.Count != 2)
                throw new InvalidOperationException("Pocket cards in hand value count can't be " + pocketCardsInHand.Count);

            List<Card> boardCardsInHand = boardCards.Where(x => pokerHand.Cards.Contains(x)).ToList();

            bool isMonsterTrips = IsMonsterTrips(pocketCardsInHand, boardCardsInHand, pokerHand);

            bool isPair = IsPair(pocketCardsInHand);
            bool isTwoPairWithPocketPair = pokerHand.Type == PokerHands.TwoPairs && isPair;

            bool isOnePairPlusBoard = pokerHand.Type == PokerHands.TwoPairs && !isPair && PairEvaluate.HasPairedCards(boardCardsInHand);

            if (pokerHand.Type != PokerHands.Pair && !isTwoPairWithPocketPair && !isMonsterTrips && !isOnePairPlusBoard)
                return res;

            res.IsPair = true;
            if (isPair)
            {
                // For a pocket pair, the hand is evaluated again from the pair plus the board
                // cards passed through SelectDistictCards.
                PokerHand newHand = PokerHandEvaluator.Evaluate(pocketCardsInHand.Union(boardCardsInHand.SelectDistictCards()).ToList());
                res.PairType = PairEvaluate.PairType(newHand, boardCards, isPair);
                res.KickerIndex = 1;
            }
            else
            {
                res.PairType = PairEvaluate.PairType(pokerHand, boardCards, isPair);
                // A null kicker index falls back to 14.
                res.KickerIndex = PairEvaluate.KickerIndex(pokerHand, pocketCardsInHand) ?? 14;
            }

            return res;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool IsMonsterTrips(List<Card> pocketCardsInHand, List<Card> boardCardsInHand, PokerHand pokerHand)
        {
            if (!IsTrips(boardCardsInHand))
                return false;

            return IsPair(pocketCardsInHand);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsTrips(List<Card> boardCardsInHand)
        {
            Dictionary<int, int> boardRanks = new Dictionary<int, int>();
            foreach (Card card in boardCardsInHand)
                boardRanks.AddOrIncrement(card.Rank, 1);

            // A rank seen exactly three times counts; four of a rank does not.
            return boardRanks.Values.Contains(3);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsPair(List<Card> cards)
        {
            // Only the first two cards are compared, so callers pass the two pocket cards.
            return cards[0].Rank == cards[1].Rank;
        }
    }
}
