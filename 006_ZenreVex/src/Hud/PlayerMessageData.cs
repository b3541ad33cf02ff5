/*
 * Holds one seated player's nickname, seat, starting stack, position and sitting-out flag, and
 * formats them for display or logs.
 */
using System.Runtime.CompilerServices;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
	public class PlayerMessageData
	{
		public string Nickname;
		public int SeatNmb;
		public double InitialStacksize;
		public Positions Position;
		public bool IsSittingOut;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// When the player is not sitting out, the suffix is null, which adds no text to the
			// string.
			return $"{Nickname}, {SeatNmb}, {InitialStacksize}, {Position}{(IsSittingOut ? ", seating out" : null)}";
		}
	}
}
