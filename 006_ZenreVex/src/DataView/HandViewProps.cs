using System.Collections.Generic;
using ZenreVex.Config;
using ZenreVex.DataView.Controls;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// What a hand view shows: the hand, the player in focus, the filter group the hand fell in,
    /// and the settings shared by the hands of one list.
    /// </summary>
    public class HandViewProps
    {
        public Hand Hand { get; set; }

        /// <summary>
        /// The nickname whose actions and cards are put forward; null for none.
        /// </summary>
        public string Player { get; set; }

        public FilterGroup Group { get; set; }

        public HandViewContext Context { get; set; } = new HandViewContext();

        /// <summary>
        /// A hand opens in the replayer unless told otherwise (the hand view preview in the
        /// settings turns it off).
        /// </summary>
        public HandViewOptions Options { get; set; } = new HandViewOptions {AssignReplayer = true};

        public static HandViewPropsBuilder Create(Hand hand)
        {
            return new HandViewPropsBuilder(hand);
        }
    }

    public class HandViewPropsBuilder
    {
        private readonly HandViewProps _props;

        public HandViewPropsBuilder(Hand hand)
        {
            _props = new HandViewProps {Hand = hand};
        }

        public HandViewPropsBuilder Player(string nickname)
        {
            _props.Player = nickname;
            return this;
        }

        /// <summary>
        /// For an alias, tells which of its players sits in each hand.
        /// </summary>
        public HandViewPropsBuilder Player(IFocusedPlayerProvider focusedPlayerProvider)
        {
            _props.Context.IFocusedPlayerProvider = focusedPlayerProvider;
            return this;
        }

        public HandViewPropsBuilder Group(FilterGroup group)
        {
            _props.Group = group;
            return this;
        }

        public HandViewPropsBuilder NoteGroups(List<NoteGroup> noteGroups)
        {
            _props.Context.NoteGroups = noteGroups;
            return this;
        }

        public HandViewPropsBuilder Config(ConfigHandView config)
        {
            _props.Context.Config = config;
            return this;
        }

        public HandViewPropsBuilder AssignReplayer(bool assignReplayer)
        {
            _props.Options.AssignReplayer = assignReplayer;
            return this;
        }

        public HandViewPropsBuilder DisplayDatePlayed(bool displayDatePlayed)
        {
            _props.Options.DisplayDatePlayed = displayDatePlayed;
            return this;
        }

        public HandViewProps Build()
        {
            return _props;
        }
    }
}
