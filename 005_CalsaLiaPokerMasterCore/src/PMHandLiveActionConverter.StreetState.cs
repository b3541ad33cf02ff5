using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;
using JalriVo;

namespace CalsaLia.PokerMasterCore
{
	public partial class PMHandLiveActionConverter
	{
		/// <summary>
		/// sessionService may be null; then the hero is known only from the messages.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PMHandLiveActionConverter(PokerMasterSessionService sessionService)
		{
			this.sessionService = sessionService;
		}

		/// <summary>
		/// A betting-street state: a new street gives its board deal first, then every seat whose
		/// last action or bet differs from what was seen gives an action, in the order of play.
		/// Amounts are the seat's bet on the street so far; PMLiveActionsPostProcessor turns them
		/// into increments, the street's first raise into a bet and sets the all-in flags.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private IEnumerable<ILiveAction> HandleStreetState(SCGameRoomStateChange stateChange)
		{
			if (InitialState == null)
			{
				throw new InvalidOperationException("Can't handle street state until GameStarted was handled.");
			}

			var handState = stateChange.HandStateInfo;
			Street street = handState.Street.Value;

			if (instance.IsStreetChanged(street))
			{
				instance.HandleStreetChanged(street);
				yield return new DealLive
				{
					Street = street,
					Board = handState.Board.Substring(0, street.BoardCardsCount() * 2)
				};
			}

			foreach (var nickname in instance.NextPlayersToAct().ToList())
			{
				var player = handState.FindPlayer(nickname);
				if (player?.LastAction == null ||
					!instance.IsLastActionChanged(nickname, player.LastAction.Value, player.BetAmount))
				{
					continue;
				}

				int seatNmb = instance.GetSeatNmb(nickname);
				instance.HandlePlayersActionChanged(nickname, player.LastAction.Value, player.BetAmount, seatNmb);

				yield return new ActionLive
				{
					SeatNmb = seatNmb,
					Type = player.LastAction.Value,
					Amount = player.BetAmount,
					IsAllin = player.LRemainStacks <= 0
				};
			}
		}
	}
}
