/*
 * Keeps an ordered list of per-street states for one hand. Each dealt street appends a new
 * StreetState, and each action is added to the newest one, so a deal must arrive before its
 * street's actions. FromHand builds the same structure from a parsed hand, and CompareOrThrow
 * checks two sets street by street.
 */
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;
using JalriVo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Live
{
    public class StreetStatesSet
    {
        public List<StreetState> StreetActionsSets = new List<StreetState>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StreetState GetLastStreetState()
        {
            // Throws InvalidOperationException on an empty list instead of indexing at -1.
            if (StreetActionsSets.Count <= 0)
            {
                throw new InvalidOperationException("StreetData is empty");
            }
            return StreetActionsSets[StreetActionsSets.Count - 1];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleDeal(DealLive dealLive)
        {
            // A deal always opens a new street state, converting the live street value with
            // ToStreets.
            StreetActionsSets.Add(new StreetState()
            {
                Street = dealLive.Street.ToStreets()
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleAction(ActionLive actionLive)
        {
            // Goes to the most recent street. If no deal has been handled yet, Last throws on the
            // empty list.
            StreetActionsSets.Last().AddAction(actionLive);
        }


        /// <summary>
        /// Maps each StreetData of the hand, in order, to a StreetState, passing the same
        /// handStateLive to every one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StreetStatesSet FromHand(Hand hand, HandStateLive handStateLive)
        {
            return new StreetStatesSet()
            {
                StreetActionsSets = hand.StreetDatas.ToList(x => StreetState.FromStreetData(x, handStateLive))
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CompareOrThrow(StreetStatesSet other)
        {
            // A mismatch in street count fails at once, before any per-street comparison.
            if (other.StreetActionsSets.Count != StreetActionsSets.Count)
            {
                throw new InvalidHandDataException($"Failed to comapre StreetStatesSet: Count", null);
            }

            // Streets are compared pairwise by position. The first one whose CompareOrThrow throws
            // ends the check.
            for (int i = 0; i < StreetActionsSets.Count; i++)
            {
                StreetActionsSets[i].CompareOrThrow(other.StreetActionsSets[i]);
            }
        }
    }
}
