using ZenreVex.Poker;

namespace ZenreVex
{
	/// <summary>
	/// The hand values and boards one player's hand made on each street, compared bit by bit with
	/// a hand strength cell's masks.
	/// </summary>
	public class HandHsMask
	{
		public HandValues FlopHandValueMask;
		public HandValues TurnHandValueMask;
		public HandValues RiverHandValueMask;
		public FlopBoard FlopBoardMask;
		public TurnBoard TurnBoardMask;
		public RiverBoard RiverBoardMask;
	}
}
