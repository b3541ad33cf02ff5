// STAND-IN: the hand-value evaluator (which HandValues a player's cards make with the board on a
// street) is an engine this tree does not hold and no package serves; this stand-in finds no hand
// value (an all-zero mask) for any hand.
using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex
{
	public static class HandValueEvaluator
	{
		public static HandValues GetHandValueMask(List<Card> cards, Board board, Streets street, bool allPlayHand)
		{
			return 0;
		}
	}
}
