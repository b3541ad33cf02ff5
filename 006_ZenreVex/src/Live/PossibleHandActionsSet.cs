/*
 * Holds the candidate actions for one player between the current live state and the next observed
 * frame, and narrows them down. Shrink drops every candidate that ProcessPlayerActionTypes rejects
 * and pins each survivor's ranges to the stack difference. ShrinkStrict then keeps only the
 * candidate chosen by FindMostProbableAction. Once a single candidate with point ranges remains,
 * IsDefined is true and GetDefinedAction turns that candidate into an ActionLive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;
using JalriVo;

namespace ZenreVex.Live
{
	public class PossibleHandActionsSet
	{
		public List<PossibleHandAction> PossibleActions = new List<PossibleHandAction>();

		/// <summary>
		/// False for zero candidates, for several candidates, or for one candidate whose ranges are
		/// still wider than a point.
		/// </summary>
		public bool IsDefined
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return PossibleActions.Count == 1 && PossibleActions[0].AmountOnRange.IsAlmostPoint && PossibleActions[0].AmountToRange.IsAlmostPoint; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Shrink(PlayerStateLive playerState, HandFrame nextFrame, Streets currentStateStreet, HandStateLive handState)
		{
			PlayerFrame playerFrame = nextFrame.FindPlayerFrame(playerState.SeatNmb);
			if (playerFrame == null)
				throw new InvalidHandLiveDataException("Can't find next player frame");

			// The chips moved between the two frames, for example a stack of 100 in the state and
			// 94 in the frame gives 6.
			double amountInvested = playerState.Stacksize - playerFrame.Stacksize;

			//first step - shrink all actions
			foreach (PossibleHandAction possibleAction in PossibleActions.ToList())
			{
				if (!ProcessPlayerActionTypes(playerState, possibleAction, playerFrame, handState, nextFrame))
					PossibleActions.Remove(possibleAction);
				else if (!possibleAction.AmountOnRange.IsAlmostPoint || !possibleAction.AmountToRange.IsAlmostPoint)
				{
					possibleAction.AmountOnRange = Range.FromPoint((amountInvested).Rounded(2));
					possibleAction.AmountToRange = Range.FromPoint((playerState.BetAmount + amountInvested).Rounded(2));
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShrinkStrict(PlayerStateLive playerState, HandFrame nextFrame, Streets currentStateStreet, HandStateLive handState)
		{
			//second step - find most probable possibleAction
			PlayerFrame playerFrame = nextFrame.FindPlayerFrame(playerState.SeatNmb);
			if (playerFrame == null)
				throw new InvalidHandLiveDataException("Can't find next player frame");

			// With an empty list this returns null and the set is left unchanged.
			PossibleHandAction mostProbableAction = FindMostProbableAction(playerState, PossibleActions, playerFrame, handState, nextFrame);
			if (mostProbableAction != null)
			{
				PossibleActions.Remove(x => x != mostProbableAction);
				var investedAmount = playerState.Stacksize - playerFrame.Stacksize;
				if (!mostProbableAction.AmountOnRange.IsAlmostPoint || !mostProbableAction.AmountToRange.IsAlmostPoint)
				{
					mostProbableAction.AmountOnRange = Range.FromPoint((investedAmount).Rounded(2));
					mostProbableAction.AmountToRange = Range.FromPoint((playerState.BetAmount + investedAmount).Rounded(2));
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PossibleHandAction FindMostProbableAction(PlayerStateLive playerState, List<PossibleHandAction> possibleActions, PlayerFrame playerNextFrame, HandStateLive handState, HandFrame nextHandFrame)
		{
			double amountInvested = playerState.Stacksize - playerNextFrame.Stacksize;

			foreach (PossibleHandAction possibleAction in possibleActions)
			{
				// The first pass needs both the frame's last action type and an amount range
				// containing the invested chips. The fallback accepts either of the two, and then
				// the first candidate, so the result is null only for an empty list.
				if (possibleAction.Type == playerNextFrame.LastActionType &&
				    possibleAction.AmountOnRange.Contains(amountInvested, 0.00001))
				{
					return possibleAction;
				}
			}

			return possibleActions.FirstOrDefault(x => x.Type == playerNextFrame.LastActionType || x.AmountOnRange.Contains(amountInvested, 0.00001)) ?? possibleActions.FirstOrDefault();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool ProcessPlayerActionTypes(PlayerStateLive playerState, PossibleHandAction possibleAction, PlayerFrame currentPlayerFrame, HandStateLive handState, HandFrame nextFrame)
		{
			// Every check either rejects the candidate or narrows its ranges in place, and that
			// narrowing stays on the object even when a later check rejects it.
			double amountInvested = playerState.Stacksize - currentPlayerFrame.Stacksize;
			// A lower bound above the chips actually moved is impossible, for example Left 5 with
			// 4 invested.
			if (possibleAction.AmountOnRange.Left.IsGreater(amountInvested, 0.00001))
				return false;

			possibleAction.AmountOnRange.Right = Math.Min(possibleAction.AmountOnRange.Right, amountInvested);

			// A fold is kept only when the frame itself shows a fold.
			if (possibleAction.Type == ActionTypes.Fold && currentPlayerFrame.LastActionType != ActionTypes.Fold)
				return false;

			if (handState.Street != nextFrame.StreetFrame.Street)
			{
				// When the street changed, chips already bet on the new street cannot belong to
				// this action: 10 invested with a frame bet of 4 leaves at most 6.
				double amountBeforeStreet = amountInvested - currentPlayerFrame.BetAmount;
				if (possibleAction.AmountOnRange.Left.IsGreater(amountBeforeStreet, 0.00001))
					return false;

				possibleAction.AmountOnRange.Right = Math.Min(possibleAction.AmountOnRange.Right, amountBeforeStreet);

				// A jump of more than one street is accepted without further checks.
				if (nextFrame.StreetFrame.Street != handState.Street.NextStreet())
					return true;

				if (possibleAction.Type == currentPlayerFrame.LastActionType)
					return true;

				if (currentPlayerFrame.LastActionOnStreetType.HasValue)
					return true;

				return currentPlayerFrame.LastActionType != ActionTypes.Check &&
				       currentPlayerFrame.LastActionType != ActionTypes.Bet;
			}

			// Everything below handles a frame that is still on the same street.
			if (playerState.LastActionOnStreet.HasValue &&
			    (currentPlayerFrame.LastActionOnStreetType == ActionTypes.Check ||
			     currentPlayerFrame.LastActionOnStreetType == ActionTypes.Bet))
			{
				return false;
			}

			if (possibleAction.Type == currentPlayerFrame.LastActionType)
				return true;

			// No chips moved and the frame shows a different type, so the candidate is rejected.
			if (amountInvested.IsAlmostZero(0.00001))
				return false;

			if (currentPlayerFrame.LastActionType == ActionTypes.Bet ||
			    currentPlayerFrame.LastActionType == ActionTypes.Check)
				return false;

			// The candidate is rejected while any player in the frame still has no action on the
			// street.
			if (nextFrame.PlayerFrames.Any(x => x.LastActionOnStreetType == null))
				return false;

			if (possibleAction.AmountOnRange.Left.IsGreater(amountInvested / 2, 0.00001))
				return false;

			// The bound is halved here, so 10 invested caps Right at 5.
			possibleAction.AmountOnRange.Right = Math.Min(possibleAction.AmountOnRange.Right, amountInvested / 2);

			if (possibleAction.Type == ActionTypes.Call)
			{
				if (handState.Street != Streets.Preflop && handState.PlayersStatesSet.ActivePlayersCount == 2)
					return false;
			}

			if (possibleAction.Type == ActionTypes.Call && currentPlayerFrame.LastActionType == ActionTypes.Raise)
			{
				// When the frame shows a raise, a call is capped at a third of the bet difference,
				// so a frame bet of 12 and a state bet of 3 give a cap of 3.
				double callAmount = (currentPlayerFrame.BetAmount - playerState.BetAmount) / 3;
				if (possibleAction.AmountOnRange.Left.IsGreater(callAmount, 0.00001))
					return false;

				possibleAction.AmountOnRange.Right = Math.Min(possibleAction.AmountOnRange.Right, callAmount);
			}

			// Without a later non-folded player the candidate is rejected.
			PlayerFrame lastPlayerFrame = GetPlayerWhichBetLastOnStreet(playerState.PlayerInfo, handState, nextFrame);
			if (lastPlayerFrame == null)
				return false;

			PlayerStateLive lastPlayerState = handState.PlayersStatesSet.GetPlayerState(lastPlayerFrame.Player.SeatNmb);

			if (possibleAction.Type == ActionTypes.Check &&
			    (lastPlayerFrame.LastActionType == ActionTypes.Raise || lastPlayerFrame.LastActionType == ActionTypes.Call))
				return false;

			if (possibleAction.Type == ActionTypes.Check && lastPlayerFrame.LastActionType == lastPlayerState.LastAction)
				return false;

			if (possibleAction.Type == ActionTypes.Bet || possibleAction.Type == ActionTypes.Call || possibleAction.Type == ActionTypes.Raise)
			{
				//if player reacted to last action
				if (handState.PlayersStatesSet.GetPlayerState(lastPlayerFrame.Player.SeatNmb).BetAmount.IsAlmostEqual(lastPlayerFrame.BetAmount, 0.000001))
					return false;
			}

			if (lastPlayerFrame.LastActionType == ActionTypes.Call)
			{
				// The candidate must cover the call, capped by the stack: a stack of 50, a last
				// bet of 8 and an own bet of 2 give 6, and AmountToRange.Left becomes 8.
				double maxBetAmount = Math.Min(playerState.Stacksize, lastPlayerFrame.BetAmount - playerState.BetAmount);
				if (possibleAction.AmountOnRange.Right.IsLess(maxBetAmount, 0.00001))
					return false;

				possibleAction.AmountOnRange.Left = maxBetAmount;
				possibleAction.AmountToRange.Left = lastPlayerFrame.BetAmount;
			}

			if (lastPlayerFrame.LastActionType == ActionTypes.Raise &&
			    possibleAction.AmountToRange.Left.IsGreater(lastPlayerFrame.BetAmount - possibleAction.AmountOnRange.Left, 0.00001))
				return false;

			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private PlayerFrame GetPlayerWhichBetLastOnStreet(PlayerInfo playerInfo, HandStateLive handState, HandFrame nextFrame)
		{
			// The fold check runs before the self check, so the player's own non-folded frame can
			// be returned, and the walk stops at the player after a fold.
			foreach (PlayerStateLive playerState in handState.PlayersStatesSet.EnumeratePlayersToActAfter(playerInfo))
			{
				PlayerFrame playerFrame = nextFrame.GetPlayerFrame(playerState.SeatNmb);
				if (playerFrame.LastActionType != ActionTypes.Fold)
					return playerFrame;

				if (playerFrame.Player.IsSame(playerInfo))
					break;
			}

			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public JalriVo.ActionLive GetDefinedAction()
		{
			if (!IsDefined)
				throw new InvalidOperationException("Action is not defined");

			var action = PossibleActions[0];
			return new JalriVo.ActionLive()
			       {
				       Type = action.Type.ToActionType(),
				       SeatNmb = action.PlayerInfo.SeatNmb,
				       Amount = action.Type == ActionTypes.Raise ? action.AmountToRange.Left : action.AmountOnRange.Left
			       };
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PossibleHandAction AddPossibleAction(PossibleHandAction action)
		{
			PossibleActions.Add(action);
			// The same instance that was added is returned, so the caller can keep working with
			// it.
			return action;
		}
	}
}
