using System.Collections.Generic;
using ZenreVex.Database;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Hand details navigation through hands by database id, each loaded through handsProvider
    /// when reached, from the one at index.
    /// </summary>
    public class HandPlotNavigationProviderLazy : IHandPlotNavigationProvider
    {
        private readonly List<int> handIds;

        private readonly int index;

        private readonly IHandsProvider handsProvider;

        public HandPlotNavigationProviderLazy(List<int> handIds, int index, IHandsProvider handsProvider)
        {
            this.handIds = handIds;
            this.index = index;
            this.handsProvider = handsProvider;
        }
    }
}
