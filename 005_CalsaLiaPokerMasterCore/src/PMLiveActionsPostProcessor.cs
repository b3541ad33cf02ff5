/*
 * Normalises a parsed hand's live actions in place and returns the same object. It seeds each
 * seat's committed bet and stack from the blinds, ante and straddle. It then walks the actions in
 * order, tracking the street and whether a bet has been made. Along the way it turns Call totals
 * into increments, marks all-ins, works out uncalled bets at the summary and copies shown cards
 * onto players. It throws if the hand has no StartHand or an action lacks a type or a required
 * amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using JalriVo;
using JalriVo.Common;
using JalriVo.LiveActions;
using JalriVo.Traffic;

namespace CalsaLia.PokerMasterCore
{
	public class PMLiveActionsPostProcessor : ILiveActionPostProcessor
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LiveHandActions Process(LiveHandActions liveActions)
		{
			StartHandLive startHand = liveActions.StartHandLive;
			if (startHand == null)
				throw new InvalidOperationException("First live action should be StartHand");

			// Clears a straddle flagged on the hand when no seat posted one but a big blind was
			// posted, so the record carries no straddle amount.
			if (startHand.HasStraddle && !startHand.Seats.Any(x => x.PostedStraddle) && startHand.Seats.Any(x => x.PostedBigBlind))
				startHand.Straddle = 0;

			// Tracks the chips each seat has committed to the current round; these turn Call
			// totals into increments. Blinds are capped at stack minus ante: stack 1.5, ante 0.5
			// and big blind 2 give an opening bet of 1.
			Dictionary<int, double> lastPlayerBets = startHand.Seats.ToDictionary(x => x.SeatNmb, x =>
			{
				return Math.Max(0, x.SeatNmb == startHand.GetBigBlindSeatNmb() ? Math.Min(startHand.BBAmount, x.Stacksize - startHand.Ante) :
					x.SeatNmb == startHand.GetSmallBlindsSeatNmb() ? Math.Min(startHand.SBAmount, x.Stacksize - startHand.Ante) :
					x.PostedStraddle ? startHand.Straddle : 0);
			});

			// Stacks start with the ante and the seat's blind or straddle taken off, floored at zero.
			Dictionary<int, double> stacksizes = startHand.Seats.ToDictionary(x => x.SeatNmb, x =>
			{
				double amount = x.Stacksize - startHand.Ante;

				if (x.SeatNmb == startHand.GetBigBlindSeatNmb())
					amount -= startHand.BBAmount;
				else if (x.SeatNmb == startHand.GetSmallBlindsSeatNmb())
					amount -= startHand.SBAmount;
				else if (x.PostedStraddle)
					amount -= startHand.Straddle;

				return Math.Max(0, amount);
			});
			startHand.Verify();

			Street street = Street.Unknown;
			bool raised = false;
			foreach (ILiveAction liveAction in liveActions.Actions)
			{
				if (liveAction is DealLive)
				{
					street = ((DealLive) liveAction).Street;
					raised = false;
					continue;
				}

				if (liveAction is ActionLive)
				{
					// Until the first bet or raise on a dealt street, every action starts with all
					// committed bets cleared. Before any DealLive, the posted blinds are kept.
					if (street != Street.Unknown && !raised)
					{
						foreach (int seatNmb in lastPlayerBets.Keys.ToList())
						{
							lastPlayerBets[seatNmb] = 0;
						}
					}

					ActionLive action = (ActionLive) liveAction;
					if (action.Type == null)
						throw new InvalidCastException("ActionType can't be null");

					// The first Raise on a dealt street is relabelled Bet; later raises on that
					// street stay Raise.
					if (street != Street.Unknown && 
					    action.Type.Value == ActionType.Raise && 
					    !raised)
					{
						action.Type = ActionType.Bet;
						raised = true;
					}

					if (action.Type != ActionType.Fold && action.Type != ActionType.Check && action.Amount == null)
						throw new InvalidOperationException("Action amount can't be null");

					// amount keeps the action's total even after a Call's Amount is reduced to the
					// increment. For example, a small blind with 1 posted that calls 2 gets Amount
					// 1, loses 1 from its stack and records 2 as its bet.
					double amount = action.Amount ?? 0;

					if (action.Type.Value == ActionType.Call && lastPlayerBets.TryGetValue(action.SeatNmb, out double lastBet))
						action.Amount -= lastBet;

					if (action.Type.Value == ActionType.Fold)
						action.Amount = null;

					if (action.Type.Value == ActionType.Raise)
						action.RaiseAmountDifference = lastPlayerBets.ContainsKey(action.SeatNmb) ? action.Amount.Value - lastPlayerBets[action.SeatNmb] : action.Amount.Value;

					stacksizes[action.SeatNmb] -= amount - (lastPlayerBets.ContainsKey(action.SeatNmb) ? lastPlayerBets[action.SeatNmb] : 0);
					// A stack at or below 0.0001 counts as all-in, which absorbs floating-point
					// error.
					action.IsAllin = stacksizes[action.SeatNmb] <= 0.0001;

					if (amount > 0)
					{
						if (lastPlayerBets.ContainsKey(action.SeatNmb))
							lastPlayerBets[action.SeatNmb] = amount;
						else
							lastPlayerBets.Add(action.SeatNmb, amount);
					}
				}

				if (liveAction is SummaryLive)
				{
					SummaryLive summary = (SummaryLive) liveAction;

					foreach (KeyValuePair<int, double> lastPlayerBet in lastPlayerBets)
					{
						int seatNmb = lastPlayerBet.Key;
						double playerBet = lastPlayerBet.Value;

						// A seat's bet above every other seat's bet is uncalled. A bet of 50
						// against a best other bet of 20 returns 30 and lowers PotWon by 30.
						double maxRemainingBet = lastPlayerBets.Where(x => x.Key != seatNmb).MaxOrDefault(x => x.Value);
						if (playerBet - maxRemainingBet > 0.001)
						{
							SummaryPlayerInfoLive summaryPlayerInfoLive = summary.GetPlayerInfo(seatNmb);
							summaryPlayerInfoLive.ReturnedBet = playerBet - maxRemainingBet;
							summaryPlayerInfoLive.PotWon = summaryPlayerInfoLive.PotWon - summaryPlayerInfoLive.ReturnedBet.Value;
						}
					}

					// Cards shown in the summary, or in a ShowedCardsLive, overwrite that player's
					// pocket cards on the start-hand record.
					foreach (SummaryPlayerInfoLive summaryPlayerInfo in summary.SummaryPlayerInfos)
					{
						if (summaryPlayerInfo.HasShownCards)
						{
							liveActions.StartHandLive.GetPlayer(summaryPlayerInfo.SeatNmb).PocketCards = summaryPlayerInfo.ShownCards;
						}
					}
				}

				if (liveAction is ShowedCardsLive)
				{
					ShowedCardsLive showedCards = (ShowedCardsLive) liveAction;
					liveActions.StartHandLive.GetPlayer(showedCards.SeatNmb).PocketCards = showedCards.PoketCards;
				}

				(liveAction as IVerifiableLiveAction)?.Verify();
			}

			return liveActions;
		}
	}
}
