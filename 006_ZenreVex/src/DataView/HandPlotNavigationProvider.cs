using System.Collections.Generic;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Hand details navigation through hands already loaded, from the one at index.
    /// </summary>
    public class HandPlotNavigationProvider : IHandPlotNavigationProvider
    {
        private readonly List<Hand> hands;

        private int index;

        public HandPlotNavigationProvider(List<Hand> hands, int index)
        {
            this.hands = hands;
            this.index = index;
        }

        public bool IsPreviousHandAvailable => index > 0;

        public bool IsNextHandAvailable => index < hands.Count - 1;

        public Hand PreviousHand() => hands[--index];

        public Hand NextHand() => hands[++index];
    }
}
