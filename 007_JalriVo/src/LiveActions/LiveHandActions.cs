/*
 * Holds one hand's live actions: the StartHandLive that opens the hand, then every later action in
 * arrival order. Add builds a hand step by step, and FromLiveActionsList builds one from a list
 * whose head is the start action. The street queries rescan Actions on each call, tracking the
 * current street through DealLive markers. Verify relies on these queries to check that no later
 * street has actions while an earlier street has none.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace JalriVo.LiveActions
{
    /// <summary>
    /// Actions starts empty, so a new hand can take actions through Add; FromLiveActionsList and
    /// Clone fill it with their own list.
    /// </summary>
    public class LiveHandActions
    {
        public StartHandLive StartHandLive;
        public List<ILiveAction> Actions = new List<ILiveAction>();
        public bool IsInitialIncompleteHand;

        public long GameNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns 0 until a start action is set.
                return StartHandLive?.GameNumber ?? 0;
            }
        }

        public bool IsOmaha
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StartHandLive.IsOmaha; }
        }

        public bool IsEnded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // An empty Actions gives null from LastOrDefault, which counts as not ended.
                return Actions.LastOrDefault() is HandEndLive;
            }
        }

        public bool IsStarted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StartHandLive != null; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LiveHandActions FromLiveActionsList(List<ILiveAction> liveActions)
        {
            if(liveActions == null)
                throw new ArgumentNullException(nameof(liveActions));

            // The first element must be a StartHandLive. An empty list makes First throw, and any
            // other type makes the cast throw. The remaining elements become Actions, so a list of
            // five items yields four actions.
            return new LiveHandActions
            {
                StartHandLive = (StartHandLive)liveActions.First(),
                Actions = liveActions.GetRange(1, liveActions.Count - 1).ToList()
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LiveHandActions Add(IEnumerable<ILiveAction> liveActions)
        {
            foreach(var liveAction in liveActions)
            {
                if(liveAction == null)
                    throw new InvalidOperationException("Live action action be null");

                // A later StartHandLive replaces the current one but keeps the actions already
                // added.
                if(liveAction is StartHandLive)
                {
                    StartHandLive = (StartHandLive)liveAction;
                }
                else if(StartHandLive != null)
                {
                    Actions.Add(liveAction);
                }
                else
                    throw new InvalidOperationException(string.Format("Can't add {0} until StartHandLive added.", 
                        liveAction.GetType().Name));
            }

            // Returning this lets callers chain several Add calls.
            return this;
        }

        public IEnumerable<ActionLive> FlopActions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StreetActions(Street.Flop); }
        }

        public IEnumerable<ActionLive> TurnActions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StreetActions(Street.Turn); }
        }

        public IEnumerable<ActionLive> RiverActions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StreetActions(Street.River); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<ActionLive> StreetActions(Street street)
        {
            var hand = this;
            // Actions before the first DealLive count as preflop.
            var currentStreet = Street.Preflop;
            foreach(var liveAction in hand.Actions)
            {
                if(liveAction is DealLive) //board card dealing
                {
                    currentStreet = ((DealLive)liveAction).Street;
                    // The walk stops at the first deal for a street after the one asked for.
                    // Asking for Flop stops at the turn deal, because later streets compare
                    // greater in the Street enum.
                    if(currentStreet > street)
                        break;
                }
                else if(liveAction is ActionLive && street == currentStreet)
                {
                    yield return (ActionLive) liveAction;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Verify()
        {
            StartHandLive.Verify();

            foreach(var verifiable in Actions.OfType<IVerifiableLiveAction>())
                verifiable.Verify();

            // Because each property rescans Actions, this check walks the list several times.
            if(!FlopActions.Any() && (TurnActions.Any() || RiverActions.Any()))
                throw new InvalidOperationException("Flop actions are empty but actions in the later streets are found");

            if(!TurnActions.Any() && RiverActions.Any())
            {
                throw new InvalidOperationException("Turn actions are empty but river actions are found.");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LiveHandActions Clone()
        {
            // Each action is copied with its own Clone, so changes to the copy's list do not touch
            // this hand's list.
            return new LiveHandActions
            {
                StartHandLive = StartHandLive?.Clone(),
                Actions = Actions.Select(x => x.Clone()).ToList(),
                IsInitialIncompleteHand = IsInitialIncompleteHand
            };
        }
    }
}
