/*
 * Tracks a live hand as it progresses: the current street, the seat that acted last on it, the
 * folded nicknames, and each seat's last action and bet, kept in SeatStates under nicknames.
 * IsStreetChanged and IsLastActionChanged compare an observed state with the stored one.
 * HandleStreetChanged and HandlePlayersActionChanged write the new state. NextPlayersToAct derives
 * the order of play from the seats left in play, the street and the dealer, blind and straddle
 * seats in InitialState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using JalriVo.Common;

namespace JalriVo
{
    public partial class LiveDynamicHandState
    {
        private readonly StartHandLive initialState;

        public StartHandLive InitialState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.initialState;
            }
        }

        public Street Street;
        /// <summary>
        /// Null means no one has acted on the current street yet; HandleStreetChanged resets it.
        /// </summary>
        public int? LastActedSeatNmbOnStreet;
        /// <summary>
        /// Kept across streets, because HandleStreetChanged leaves it untouched.
        /// </summary>
        public HashSet<string> FoldedPlayers;

        public bool HasAnyAction
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Preflop is true only once some seat has recorded an action; every later street
                // counts as having action.
                if (this.Street == Street.Preflop)
                {
                    return this.SeatStates.Values.Any(x => x.LastActionOnStreet.HasValue);
                }

                return true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsStreetChanged(Street currentStreet)
        {
            return this.Street != currentStreet;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsLastActionChanged(string nickname,
                                        ActionType currentAction,
                                        double betAmount)
        {
            // A nickname without a seat state counts as changed.
            if (!this.SeatStates.TryGetValue(nickname, out var lastState))
            {
                return true;
            }

            // A seat with no action on this street holds null, which differs from any
            // currentAction; bets are compared at tolerance 0.0001.
            return currentAction != lastState.LastActionOnStreet ||
                   !betAmount.IsAlmostEqual(lastState.BetAmount, 0.0001);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsPlayerFolded(string nickname)
        {
            return this.FoldedPlayers.Contains(nickname);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetSeatNmb(string nickname)
        {
            // Looks in InitialState's seats, not SeatStates, and takes the first nickname match.
            var player = this.InitialState.Seats.FirstOrDefault(x => x.Nickname == nickname);
            if (player == null)
            {
                throw new InvalidOperationException(string.Format("Player with nickname \"{0}\" not found.", nickname));
            }

            return player.SeatNmb;
        }
 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<string> NextPlayersToAct()
        {
            // Folded players are dropped, except the one who acted last, so that seat can still be
            // found as the point to continue from.
            return NextPlayersToAct(this.LastActedSeatNmbOnStreet,
                                    this.SeatStates.Values.Where(x => 
                                                                  {
                                                                      if (this.IsPlayerFolded(x.Nickname))
                                                                      {
                                                                          return x.SeatNmb ==
                                                                                 this.LastActedSeatNmbOnStreet;
                                                                      }

                                                                      return true;
                                                                  }).ToList(),
                                    this.Street,
                                    this.InitialState.GetDealerSeatNmb(),
                                    this.InitialState.GetBigBlindSeatNmb(),
                                    this.InitialState.TableSize,
                                    this.InitialState.HasStraddle,
                                    this.InitialState.HasStraddle
                                    ? this.InitialState.GetStraddlePoster().SeatNmb : 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<string> NextPlayersToAct(int? lastActedSeatNmb,
                                                           List<LiveDynamicSeatState>
                                                               seatStates,
                                                           Street street,
                                                           int dealerSeatNmb,
                                                           int bbSeatNmb,
                                                           int tableSize,
                                                           bool hasStraddle,
                                                           int straddleSeatNmb)
        {
            // Preflop the count starts from the straddle seat if there is one, otherwise from the
            // big blind; later streets start from the dealer. The seat after that starting seat
            // sorts first.
            var comparer =
                new DynamicSeatSorterByDistance((street == Street.Preflop)
                                               ? hasStraddle ? straddleSeatNmb
                                                             : bbSeatNmb
                                               : dealerSeatNmb,
                                                tableSize);
            // This sorts the caller's list in place; the instance overload passes a fresh list
            // from ToList.
            seatStates.Sort(comparer);

            // This is -1 when no seat has acted on this street.
            var startIndex =
                lastActedSeatNmb.HasValue ? seatStates.IndexOf(x => x.SeatNmb == lastActedSeatNmb.Value) : -1;

            // Because the method yields, the sort and lookup run only when enumeration begins.
            foreach (var next in seatStates.RoundEnumerateNext(startIndex))
            {
                yield return next.Nickname;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandlePlayersFold(string nickname)
        {
            this.FoldedPlayers.Add(nickname);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleStreetChanged(Street newStreet)
        {
            this.Street = newStreet;

            // Bets and actions are per street, so every seat is cleared for the new one.
            foreach (var seat in this.SeatStates.Values)
            {
                seat.BetAmount = 0.0;
                seat.LastActionOnStreet = null;
            }

            this.LastActedSeatNmbOnStreet = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandlePlayersActionChanged(string nickname, ActionType action, double betAmount, int seatNmb)
        {
            // The message reports seatNmb, but the lookup is by nickname.
            if (!this.SeatStates.TryGetValue(nickname, out var seat))
            {
                throw new InvalidOperationException(
                    string.Format("LiveDynamicSeatState #{0} not found in LiveDynamicHandState", seatNmb));
            }

            // SeatNmb and Nickname are overwritten from the arguments on every action.
            seat.SeatNmb = seatNmb;
            seat.Nickname = nickname;
            seat.LastActionOnStreet = action;
            seat.BetAmount = betAmount;

            this.LastActedSeatNmbOnStreet = seatNmb;

            // A fold is also recorded in FoldedPlayers, which outlasts the street reset.
            if (action == ActionType.Fold)
            {
                this.HandlePlayersFold(nickname);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateHero(int herosSeatNmb,
                               string herosCards)
        {
            // Marks the seat object returned by InitialState.GetPlayer; SeatStates is not touched.
            var hero = this.InitialState.GetPlayer(herosSeatNmb);
            hero.IsHero = true;
            hero.PocketCards = herosCards;
        }
    }
}
