using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataView.Controls;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A hand of a list that is read from the database only when it is shown (hand lists of the
    /// diagrams, the replayer): its id, and how to find the player in focus once it is read.
    /// </summary>
    public class HandIdViewProps
    {
        public int HandId { get; set; }

        public string Player { get; set; }

        public PlayerAliasKey? PlayerAliasKey { get; set; }

        public FilterGroup Group { get; set; }

        /// <summary>
        /// The player in focus is the one who hit the filter (range research reports).
        /// </summary>
        public bool DetectPlayerBasedOnFilter { get; set; }

        /// <summary>
        /// Also a player who only had the opportunity of the filter counts.
        /// </summary>
        public bool DetectPlayerIfHeHitedFilterOpps { get; set; }

        /// <summary>
        /// The action the detected player must have made (the raise or call cell of a diagram);
        /// null for any.
        /// </summary>
        public ActionTypes? DetectedByFilterPlayerHitedAction { get; set; }

        public HandViewContext Context { get; set; } = new HandViewContext();

        public HandViewOptions Options { get; set; } = new HandViewOptions {AssignReplayer = true};

        public static HandIdViewPropsBuilder Create(int handId)
        {
            return new HandIdViewPropsBuilder(handId);
        }

        /// <summary>
        /// One entry per id, each set up the same way; no ids give an empty list.
        /// </summary>
        public static List<HandIdViewProps> FromHandIds(IEnumerable<int> handIds, Func<HandIdViewPropsBuilder, HandIdViewPropsBuilder> setUp)
        {
            return (handIds ?? Enumerable.Empty<int>()).Select(x => setUp(new HandIdViewPropsBuilder(x)).Build()).ToList();
        }
    }

    public class HandIdViewPropsBuilder
    {
        private readonly HandIdViewProps _props;

        public HandIdViewPropsBuilder(int handId)
        {
            _props = new HandIdViewProps {HandId = handId};
        }

        public HandIdViewPropsBuilder Player(string nickname)
        {
            _props.Player = nickname;
            return this;
        }

        public HandIdViewPropsBuilder Player(PlayerAliasKey? playerAliasKey)
        {
            _props.PlayerAliasKey = playerAliasKey;
            return this;
        }

        public HandIdViewPropsBuilder Player(IFocusedPlayerProvider focusedPlayerProvider)
        {
            _props.Context.IFocusedPlayerProvider = focusedPlayerProvider;
            return this;
        }

        public HandIdViewPropsBuilder DetectPlayerBasedOnFilter(bool detect)
        {
            _props.DetectPlayerBasedOnFilter = detect;
            return this;
        }

        public HandIdViewPropsBuilder DetectPlayerIfHeHitedFilterOpps(bool detect)
        {
            _props.DetectPlayerIfHeHitedFilterOpps = detect;
            return this;
        }

        public HandIdViewPropsBuilder DetectedByFilterPlayerHitedAction(ActionTypes? action)
        {
            _props.DetectedByFilterPlayerHitedAction = action;
            return this;
        }

        public HandIdViewPropsBuilder Filter(int filterId)
        {
            _props.Context.FilterId = filterId;
            return this;
        }

        public HandIdViewPropsBuilder CustomFilter(Filter filter)
        {
            _props.Context.CustomFilter = filter;
            return this;
        }

        public HandIdViewPropsBuilder Group(FilterGroup group)
        {
            _props.Group = group;
            return this;
        }

        public HandIdViewPropsBuilder NoteGroups(List<NoteGroup> noteGroups)
        {
            _props.Context.NoteGroups = noteGroups;
            return this;
        }

        public HandIdViewProps Build()
        {
            return _props;
        }
    }
}
