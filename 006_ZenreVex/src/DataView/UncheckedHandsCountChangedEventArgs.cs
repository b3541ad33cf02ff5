/*
 * Event data giving a player and that player's count of unchecked hands.
 */
using System;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	public class UncheckedHandsCountChangedEventArgs : EventArgs
	{
		public int UncheckedHandsCount;

		public PlayerAliasKey Player;
	}
}
