using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataView.Controls;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A hand to show in a hand view, with the player it is shown for and how it is shown. Built
    /// with Create(hand)...Build().
    /// </summary>
    public class HandViewProps
    {
        public Hand Hand { get; set; }

        /// <summary>
        /// The nickname of the player the hand is shown for; null shows it for nobody in
        /// particular.
        /// </summary>
        public string Heroname { get; set; }

        /// <summary>
        /// The filter group the hand hit, shown beside it; null for none.
        /// </summary>
        public FilterGroup Group { get; set; }

        public HandViewOptions Options { get; set; } = new HandViewOptions();

        public HandViewContext Context { get; set; } = new HandViewContext();

        public static HandViewPropsBuilder Create(Hand hand)
        {
            return new HandViewPropsBuilder(hand);
        }

        /// <summary>
        /// Lets the replayer opened from this hand step through the hands of the given list.
        /// </summary>
        public HandViewProps WithReplayerHandListProvider(IReplayerHandListProvider provider)
        {
            Context.ReplayerHandListProvider = provider;
            return this;
        }

        /// <summary>
        /// The hands of the list this hand was shown in (its replayer hand list), which the hand
        /// details window and the replayer step through; null when the hand has no such list.
        /// </summary>
        public List<Hand> GetListedHands()
        {
            var hands = (Context.ReplayerHandListProvider as IEnumerable<HandViewProps>)?.Select(x => x.Hand).ToList();
            return hands != null && hands.Contains(Hand) ? hands : null;
        }
    }
}
