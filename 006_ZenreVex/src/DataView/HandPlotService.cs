using Common;
using ZenreVex.Database;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Opens the hand details (hand plot) window for a hand.
    /// </summary>
    public static class HandPlotService
    {
        /// <summary>
        /// The window steps through the hands of the list the hand was shown in, when it has one.
        /// </summary>
        public static void OpenFromHandViewProps(HandViewProps props)
        {
            var hands = props.GetListedHands();
            OpenHandPlotWindow(props.Hand, hands != null ? new HandPlotNavigationProvider(hands, hands.IndexOf(props.Hand)) : null);
        }

        public static void OpenHandPlotWindow(ParseAndProcess.Hand hand, IHandPlotNavigationProvider navigationProvider)
        {
            new HandPlotWindow(GetHandPlotInfo(hand), navigationProvider).Show();
        }

        /// <summary>
        /// The players' stats shown beside them come from the base stats repository.
        /// </summary>
        public static HandPlotInfo GetHandPlotInfo(ParseAndProcess.Hand hand)
        {
            return HandPlotInfo.FromHand(hand, Workflow.Get<PlayersBaseStatsRepository>());
        }
    }
}
