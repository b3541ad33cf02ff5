using Common;
using ZenreVex.Database;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Opens the hand details (hand plot) window for a hand.
    /// </summary>
    public static class HandPlotService
    {
        public static void OpenFromHandViewProps(HandViewProps props)
        {
            Open(props.Hand);
        }

        public static void OpenHandPlotWindow(ParseAndProcess.Hand hand, IHandPlotNavigationProvider navigationProvider)
        {
            Open(hand);
        }

        /// <summary>
        /// The players' stats shown beside them come from the base stats repository.
        /// </summary>
        private static void Open(ParseAndProcess.Hand hand)
        {
            new HandPlotWindow(HandPlotInfo.FromHand(hand, Workflow.Get<PlayersBaseStatsRepository>())).Show();
        }
    }
}
