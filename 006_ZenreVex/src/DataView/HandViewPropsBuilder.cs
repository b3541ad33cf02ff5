/*
 * Fills one HandViewProps for a given hand through chained setters. Each setter writes a member of
 * the props, its Context or its Options and returns the builder. Build returns that single object,
 * not a copy.
 */
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Config;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class HandViewPropsBuilder
    {
        private readonly HandViewProps props;

        public HandViewPropsBuilder(Hand hand)
        {
            props = new HandViewProps { Hand = hand };
        }

        public HandViewPropsBuilder Player(string nickname)
        {
            props.Heroname = nickname;
            return this;
        }

        /// <summary>
        /// Keeps only the nickname. The room of the NicknameRoom is not stored.
        /// </summary>
        public HandViewPropsBuilder Player(NicknameRoom player)
        {
            props.Heroname = player.Nickname;
            return this;
        }

        /// <summary>
        /// For an alias, which of its players sits in a hand; null for a single player.
        /// </summary>
        public HandViewPropsBuilder Player(IFocusedPlayerProvider focusedPlayerProvider)
        {
            props.Context.IFocusedPlayerProvider = focusedPlayerProvider;
            return this;
        }

        public HandViewPropsBuilder Group(FilterGroup group)
        {
            props.Group = group;
            return this;
        }

        public HandViewPropsBuilder NoteGroups(IEnumerable<NoteGroup> noteGroups)
        {
            // A null sequence stores null. Otherwise a list snapshot is taken.
            props.Context.NoteGroups = noteGroups?.ToList();
            return this;
        }

        /// <summary>
        /// Stored in Options, as is DisplayDatePlayed below.
        /// </summary>
        public HandViewPropsBuilder AssignReplayer(bool assignReplayer)
        {
            props.Options.AssignReplayer = assignReplayer;
            return this;
        }

        public HandViewPropsBuilder DisplayDatePlayed(bool displayDatePlayed)
        {
            props.Options.DisplayDatePlayed = displayDatePlayed;
            return this;
        }

        /// <summary>
        /// Shows the hand with these settings instead of the saved ones (the settings preview).
        /// </summary>
        public HandViewPropsBuilder Config(ConfigHandView config)
        {
            props.Context.Config = config;
            return this;
        }

        /// <summary>
        /// Returns the same instance the constructor created.
        /// </summary>
        public HandViewProps Build()
        {
            return props;
        }
    }
}
