using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataView.Controls;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A hand to show in a hand list by its id in the database; the hand is loaded when the list
    /// shows it. Built with Create(handId)...Build().
    /// </summary>
    public class HandIdViewProps
    {
        public int HandId { get; set; }

        public string Heroname { get; set; }

        public PlayerAliasKey? PlayerAliasKey { get; set; }

        /// <summary>
        /// The player is the one of the hand who hit the filter (Context.Filter), as in a range
        /// research report where hands of many players are listed.
        /// </summary>
        public bool DetectPlayerBasedOnFilter { get; set; }

        /// <summary>
        /// With DetectPlayerBasedOnFilter: the player is the one who had the filter's
        /// opportunity, and (when set) who made this action with hole cards of this preflop cell.
        /// </summary>
        public bool DetectPlayerIfHeHitedFilterOpps { get; set; }

        public ActionTypes? DetectedByFilterPlayerHitedAction { get; set; }

        public int? DetectedByFilterPlayerPocketHandCellNmb { get; set; }

        public FilterGroup Group { get; set; }

        public HandViewContext Context { get; set; } = new HandViewContext();

        public static HandIdViewPropsBuilder Create(int handId)
        {
            return new HandIdViewPropsBuilder(handId);
        }

        /// <summary>
        /// One entry per id, each set up by build.
        /// </summary>
        public static List<HandIdViewProps> FromHandIds(IEnumerable<int> handIds, Func<HandIdViewPropsBuilder, HandIdViewPropsBuilder> build)
        {
            return handIds.Select(id => build(Create(id)).Build()).ToList();
        }
    }
}
