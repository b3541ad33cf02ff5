/*
 * Fills one HandIdViewProps through chained setters, each of which writes a single member and
 * returns the builder. The props object is created once in the constructor with the hand id. Build
 * returns that same object, so calls made on the builder after Build still change it.
 */
using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class HandIdViewPropsBuilder
    {
        /// <summary>
        /// Shared by every setter and returned as is by Build. No copy is made.
        /// </summary>
        private readonly HandIdViewProps props;

        public HandIdViewPropsBuilder(int handId)
        {
            props = new HandIdViewProps { HandId = handId };
        }

        /// <summary>
        /// Sets only Heroname. It does not clear a PlayerAliasKey set by the other overload.
        /// </summary>
        public HandIdViewPropsBuilder Player(string nickname)
        {
            props.Heroname = nickname;
            return this;
        }

        /// <summary>
        /// Stores the nullable key as given, so passing null clears it.
        /// </summary>
        public HandIdViewPropsBuilder Player(PlayerAliasKey? playerAliasKey)
        {
            props.PlayerAliasKey = playerAliasKey;
            return this;
        }

        /// <summary>
        /// For an alias, which of its players sits in a hand; null for a single player.
        /// </summary>
        public HandIdViewPropsBuilder Player(IFocusedPlayerProvider focusedPlayerProvider)
        {
            props.Context.IFocusedPlayerProvider = focusedPlayerProvider;
            return this;
        }

        public HandIdViewPropsBuilder DetectPlayerBasedOnFilter(bool detectPlayerBasedOnFilter)
        {
            props.DetectPlayerBasedOnFilter = detectPlayerBasedOnFilter;
            return this;
        }

        public HandIdViewPropsBuilder DetectPlayerIfHeHitedFilterOpps(bool detectPlayerIfHeHitedFilterOpps)
        {
            props.DetectPlayerIfHeHitedFilterOpps = detectPlayerIfHeHitedFilterOpps;
            return this;
        }

        /// <summary>
        /// A null value clears any action set earlier.
        /// </summary>
        public HandIdViewPropsBuilder DetectedByFilterPlayerHitedAction(ActionTypes? action)
        {
            props.DetectedByFilterPlayerHitedAction = action;
            return this;
        }

        public HandIdViewPropsBuilder DetectedByFilterPlayerPocketHandCellNmb(int cellNmb)
        {
            props.DetectedByFilterPlayerPocketHandCellNmb = cellNmb;
            return this;
        }

        /// <summary>
        /// The filter id and CustomFilter are both stored in Context, and setting one does not
        /// clear the other.
        /// </summary>
        public HandIdViewPropsBuilder Filter(int filterId)
        {
            props.Context.FilterId = filterId;
            return this;
        }

        public HandIdViewPropsBuilder CustomFilter(Filter filter)
        {
            props.Context.CustomFilter = filter;
            return this;
        }

        public HandIdViewPropsBuilder Group(FilterGroup group)
        {
            props.Group = group;
            return this;
        }

        public HandIdViewPropsBuilder NoteGroups(IEnumerable<NoteGroup> noteGroups)
        {
            // A null sequence stores null. Otherwise the groups are copied into a new list, so
            // later changes to the source do not affect it.
            props.Context.NoteGroups = noteGroups?.ToList();
            return this;
        }

        /// <summary>
        /// Returns the same instance every time.
        /// </summary>
        public HandIdViewProps Build()
        {
            return props;
        }
    }
}
