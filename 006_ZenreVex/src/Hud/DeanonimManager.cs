using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
	/// <summary>
	/// Maps seats at anonymous PartyPoker tables to real nicknames taken from imported hands.
	/// </summary>
	public class DeanonimManager
	{
		private readonly Dictionary<IntPtr, string[]> _anonymousTables;

		private readonly object _locker;

		private readonly TableByGamenumberProvider _table2GameProvider;

		public DeanonimManager()
		{
			_anonymousTables = new Dictionary<IntPtr, string[]>();
			_locker = new object();
			_table2GameProvider = Workflow.Get<TableByGamenumberProvider>();
			Workflow.EventAggregator.GetEvent<Import.HandAutoImported>().Subscribe(HandAutoImportedGlobalHandler, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetRealNickname(IntPtr tableHwnd, int seatNmb)
		{
			lock (_locker)
			{
				string[] nicknamesBySeat = _anonymousTables.GetValue(tableHwnd);
				// An unknown window or an out-of-range seat gives null; a negative seat is not
				// checked.
				if (nicknamesBySeat == null || nicknamesBySeat.Length <= seatNmb)
				{
					return null;
				}
				return nicknamesBySeat[seatNmb];
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HandAutoImportedGlobalHandler(Hand hand)
		{
			if (hand.Room != Rooms.PartyPoker)
			{
				return;
			}
			lock (_locker)
			{
				IntPtr? tableHwnd = _table2GameProvider.GetTableHwnd(hand.GameNumber);
				if (tableHwnd.HasValue)
				{
					// The array has TableSize + 1 slots so seat numbers can index it directly,
					// counting from one. Seats without a player stay null.
					string[] nicknamesBySeat = new string[hand.TableSize + 1];
					foreach (PlayerInHand player in hand.Players)
					{
						nicknamesBySeat[player.SeatNmb] = player.Nickname;
					}
					// Each new hand replaces the whole seat map for the window.
					_anonymousTables.AddOrSet(tableHwnd.Value, nicknamesBySeat);
				}
			}
		}
	}
}
