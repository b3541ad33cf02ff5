using System.Collections.Generic;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Hand details navigation through hands by database id, each loaded through handsProvider
    /// when reached, from the one at index.
    /// </summary>
    public class HandPlotNavigationProviderLazy : IHandPlotNavigationProvider
    {
        private readonly List<int> handIds;

        private int index;

        private readonly IHandsProvider handsProvider;

        public HandPlotNavigationProviderLazy(List<int> handIds, int index, IHandsProvider handsProvider)
        {
            this.handIds = handIds;
            this.index = index;
            this.handsProvider = handsProvider;
        }

        public bool IsPreviousHandAvailable => index > 0;

        public bool IsNextHandAvailable => index < handIds.Count - 1;

        /// <summary>
        /// A hand no longer in the database is null.
        /// </summary>
        public Hand PreviousHand() => handsProvider.GetHand(handIds[--index]);

        public Hand NextHand() => handsProvider.GetHand(handIds[++index]);
    }
}
