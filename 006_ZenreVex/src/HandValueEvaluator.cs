using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex
{
	/// <summary>
	/// The value a player's hole cards make with the board on a street: the pair type
	/// (PairEvaluate, PairEvaluateOmaha), two pair, set, trips or a made hand from a straight up
	/// that the hole cards take part in, and Air when they make nothing the board does not make
	/// alone. Hold'em plays any of the cards (allPlayHand); Omaha exactly two hole cards with three
	/// of the board. A hole card that is only a kicker makes nothing.
	/// </summary>
	public static class HandValueEvaluator
	{
		/// <summary>
		/// Zero (no value) when the board has not reached the street.
		/// </summary>
		public static HandValues GetHandValueMask(List<Card> cards, Board board, Streets street, bool allPlayHand)
		{
			if (street == Streets.Preflop || board.IsEmptyOnStreet(street))
				return 0;

			List<Card> boardCards = board.Cards.Take((int)street).ToList();
			PokerHand hand = allPlayHand
				? PokerHandEvaluator.Evaluate(cards.Concat(boardCards).ToList())
				: PokerHandEvaluator.GetBest5Omaha(cards, boardCards);
			PokerHand boardHand = PokerHandEvaluator.Evaluate(boardCards);
			PairEvalRes pair = allPlayHand
				? new PairEvaluate(cards, hand, boardHand).GetPairType()
				: PairEvaluateOmaha.Evaluate(cards, boardCards, hand);

			if (pair.IsPair)
				return PairValue(pair.PairType);

			List<Card> holeCardsInHand = cards.Where(hand.Cards.Contains).ToList();
			// Hold'em cards that leave the hand as good as the board's own play no part in it.
			if (holeCardsInHand.Count == 0 || (allPlayHand && PokerHandEvaluator.Compare(hand, boardHand) == 0))
				return HandValues.Air;

			switch (hand.Type)
			{
				case PokerHands.TwoPairs:
					return holeCardsInHand.Any(x => hand.Cards.Count(y => y.Rank == x.Rank) == 2) ? HandValues.TwoPair : HandValues.Air;
				case PokerHands.Trips:
					// A pocket pair with one board card is a set; one hole card with a board pair trips.
					return holeCardsInHand.Count(x => x.Rank == hand.TopCardNmb) == 2 ? HandValues.Set
						: holeCardsInHand.Any(x => x.Rank == hand.TopCardNmb) ? HandValues.Trips : HandValues.Air;
				case PokerHands.Straight:
					return HandValues.Straight;
				case PokerHands.Flush:
					return HandValues.Flush;
				case PokerHands.FullHouse:
					return holeCardsInHand.Any(x => x.Rank == hand.TopCardNmb || x.Rank == hand.SecondCardNmb) ? HandValues.FullHouse : HandValues.Air;
				case PokerHands.Quads:
					return holeCardsInHand.Any(x => x.Rank == hand.TopCardNmb) ? HandValues.Quads : HandValues.Air;
				case PokerHands.StraightFlush:
					return HandValues.StraightFlush;
				default:
					return HandValues.Air;
			}
		}

		private static HandValues PairValue(PairTypes pairType)
		{
			switch (pairType)
			{
				case PairTypes.OverPair:
					return HandValues.OverPair;
				case PairTypes.TopPair:
					return HandValues.TopPair;
				case PairTypes.PocketMiddlePair:
					return HandValues.PocketMiddlePair;
				case PairTypes.MiddlePair:
					return HandValues.MiddlePair;
				case PairTypes.PocketLowPair:
					return HandValues.PocketLowPair;
				default:
					return HandValues.LowPair;
			}
		}
	}
}
