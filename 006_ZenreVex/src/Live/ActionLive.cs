/*
 * Wraps a player, an amount and an action type, and converts between this form, JalriVo's live
 * action and ActionInHand. ActionInHand stores only a nickname, so FromActionInHand needs a hand
 * state to find the player again. Two actions are equal when player and type match and the amounts
 * match once both are rounded to two places.
 */
using System;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using JalriVo;

namespace ZenreVex.Live
{
	public class ActionLive : IEquatable<ActionLive>
	{
		public PlayerInfo Player;
		public double Amount;
		public ActionTypes Type;

		/// <summary>
		/// The caller supplies the player; the source action gives only the amount and the type,
		/// both read through Value.
		/// </summary>
		public static ActionLive FromActionLive(global::JalriVo.ActionLive actionLive, PlayerInfo player)
		{
			var actionLiveNew = new ActionLive
								{
									Player = player,
									Amount = actionLive.Amount.Value,
									Type   = actionLive.Type.Value.ToActionTypes()
								};

			return actionLiveNew;
		}

		public static ActionLive FromActionInHand(ActionInHand actionInHand, HandStateLive handState)
		{
			// The nickname must belong to a player state in the hand state's player set.
			var actionLiveNew = new ActionLive
								{
									Player = handState.PlayersStatesSet.GetPlayerState(actionInHand.Nickname).PlayerInfo,
									Amount = actionInHand.Amount,
									Type   = actionInHand.Type
								};
			return actionLiveNew;
		}

		public ActionInHand ToActionInHand() => new ActionInHand()
												{
													Nickname = Player.Nickname,
													Amount   = Amount,
													Type     = Type
												};

		public bool Equals(ActionLive other)
		{
			if (ReferenceEquals(null, other))
				return false;
			if (ReferenceEquals(this, other))
				return true;

			// Players are compared with PlayerInfo's own Equals; a null Player equals only another
			// null Player.
			return Equals(Player, other.Player) && Amount.Rounded(2).Equals(other.Amount.Rounded(2)) && Type == other.Type;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			// An exact type check, so a subclass instance never equals a base instance even with
			// the same fields.
			if (obj.GetType() != GetType())
				return false;
			return Equals((ActionLive) obj);
		}

		/// <summary>
		/// Hashes the amount rounded to two places, the same way Equals compares it.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				var hashCode = (Player != null ? Player.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ Amount.Rounded(2).GetHashCode();
				hashCode = (hashCode * 397) ^ (int) Type;
				return hashCode;
			}
		}

		public override string ToString() => $@"{Player} {Type} {Amount}";
	}
}
