/*
 * Resolves action types that a hand frame leaves undefined between bet and raise, or not known, by
 * checking them against the live hand state. The first pass walks the state's players in
 * next-to-act order, including the next street. For each player it picks a street action by
 * comparing the frame's bet amount with the state's and with earlier bets. The overall last action
 * is then derived from that street action. The second pass covers every player in the state and
 * copies the state's actions into any frame entries still unresolved.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Live;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;

namespace ZenreVex.PokerMaster
{
    public class PokerMasterHandFrameActionHelper
    {
        public static void FillActionTypes(HandFrame handFrame, HandStateLive handState)
        {
            if (handFrame == null) throw new ArgumentNullException(nameof(handFrame));

            if (handState == null) throw new ArgumentNullException(nameof(handState));

            // Only when both are on the same street are the state's street bet amounts and actions
            // comparable with the frame's.
            var isCurrentStreet = handFrame.StreetFrame.Street == handState.Street;

            foreach (var playerState in handState.PlayersStatesSet.EnumerateNextPlayersToActIncludingNextStreet())
            {
                // Unlike the second pass, this lookup result is used without a null check.
                var playerFrame = handFrame.GetPlayerFrame(playerState.PlayerInfo.Nickname);

                if (playerFrame.LastActionOnStreet.IsUndefinedAmongBetRaise)
                {
                    if (handFrame.StreetFrame.Street == Streets.Preflop)
                    {
                        // Preflop is rejected outright here rather than resolved.
                        throw new InvalidHandLiveDataException("Uncertain action between bet or raise is not possible on preflop");
                    }

                    if (isCurrentStreet && playerState.LastActionOnStreet.HasValue)
                    {
                        // Equal amounts mean the state's action already explains the frame; for
                        // example, a frame bet of 60 against a state bet of 20 becomes a raise.
                        playerFrame.LastActionOnStreetType = playerFrame.BetAmount.IsAlmostEqual(playerState.BetAmount)
                            ? playerState.LastActionOnStreet
                            : ActionTypes.Raise;
                    }
                    else
                    {
                        // Any positive bet among all state players, or in the frames of active
                        // players acting earlier (excluding this player's own frame), means there
                        // was something to raise.
                        playerFrame.LastActionOnStreetType =
                            handState.PlayersStatesSet.EnumeratePlayerStates.Any(x => x.BetAmount.IsGreaterZero()) ||
                            handState.PlayersStatesSet.EnumerateActivePlayersToActBefore(playerState.PlayerInfo)
                                .Select(x => handFrame.GetPlayerFrame(x.PlayerInfo.Nickname))
                                .NotEqual(playerFrame)
                                .Any(x => x.BetAmount.IsGreaterZero())
                                ? ActionTypes.Raise
                                : ActionTypes.Bet;
                    }
                }
                else if (!playerFrame.LastActionOnStreet.IsKnown)
                {
                    if (isCurrentStreet)
                    {
                        // A matching amount means the state's recorded street action still
                        // describes the frame.
                        if (playerFrame.BetAmount.IsAlmostEqual(playerState.BetAmount))
                        {
                            playerFrame.LastActionOnStreetType = playerState.LastActionOnStreet;
                        }
                        else
                        {
                            // A differing amount is reclassified from the earlier active players'
                            // bets in the state: any positive bet makes it a raise, none a bet.
                            playerFrame.LastActionOnStreetType = handState.PlayersStatesSet
                                .EnumerateActivePlayersToActBefore(playerState.PlayerInfo).Any(x => x.BetAmount.IsGreaterZero())
                                ? ActionTypes.Raise
                                : ActionTypes.Bet; // ретроспективно усиливаем агрессию действия
                        }
                    }
                    else
                    {
                        // On a different street a zero frame bet leaves no street action at all.
                        if (playerFrame.BetAmount.IsAlmostZero())
                        {
                            playerFrame.LastActionOnStreetType = null;
                        }
                        else
                        {
                            // Here earlier bets are read from the frames, not the state, because
                            // the state's amounts belong to another street; the player's own frame
                            // is excluded.
                            playerFrame.LastActionOnStreetType = handState.PlayersStatesSet
                            .EnumerateActivePlayersToActBefore(playerState.PlayerInfo)
                            .Select(x => handFrame.GetPlayerFrame(x.PlayerInfo.Nickname))
                            .NotEqual(playerFrame)
                            .Any(x => x.BetAmount.IsGreaterZero())
                            ? ActionTypes.Raise
                            : ActionTypes.Bet;
                        }
                    }
                }

                // An uncertain overall action takes the street action just resolved, even when
                // that is null.
                if (playerFrame.LastAction.IsUndefinedAmongBetRaise)
                {
                    playerFrame.LastActionType = playerFrame.LastActionOnStreetType;
                }
                else if (!playerFrame.LastAction.IsKnown)
                {
                    // With no street action, the state's overall last action is the fallback.
                    playerFrame.LastActionType = playerFrame.LastActionOnStreetType ?? playerState.LastAction;
                }
            }

            foreach (var playerState in handState.PlayersStatesSet.EnumeratePlayerStates)
            {
                var playerFrame = handFrame.FindPlayerFrame(playerState.PlayerInfo.Nickname);

                // Players in the state without a frame are skipped.
                if (playerFrame == null) continue;

                if (playerFrame.LastAction.IsUndefinedAmongBetRaise || !playerFrame.LastAction.IsKnown)
                {
                    // Entries still unresolved after the first pass take the state's values as
                    // they are.
                    playerFrame.LastAction = new LiveActionType(playerState.LastAction);
                }

                if (playerFrame.LastActionOnStreet.IsUndefinedAmongBetRaise || !playerFrame.LastActionOnStreet.IsKnown)
                {
                    playerFrame.LastActionOnStreet = new LiveActionType(playerState.LastActionOnStreet);
                }
            }
        }
    }
}
