namespace ZenreVex.DataView
{
    /// <summary>
    /// Opens the hand details (hand plot) window for a hand.
    /// </summary>
    public static class HandPlotService
    {
        public static void OpenFromHandViewProps(HandViewProps props)
        {
            new HandPlotWindow { DataContext = props.Hand }.Show();
        }

        public static void OpenHandPlotWindow(ParseAndProcess.Hand hand, IHandPlotNavigationProvider navigationProvider)
        {
            new HandPlotWindow { DataContext = hand }.Show();
        }
    }
}
