using System.Windows.Data;
using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The hand details window (HandPlotService): the plot of a hand.
    /// </summary>
    public partial class HandPlotWindow : MaterialWindow
    {
        /// <summary>
        /// The hand is the DataContext before the view is built, so the plot is built for it, and
        /// again for each hand the navigation steps to (when opened from a list) and each change of
        /// the settings.
        /// </summary>
        public HandPlotWindow(HandPlotInfo handPlotInfo, IHandPlotNavigationProvider navigationProvider = null)
        {
            DataContext = handPlotInfo;
            InitializeComponent();
            var settings = new ConfigHandPlotViewModel(ConfigHandPlot.I);
            settings.Changed += ((ObjectDataProvider)Resources["HandPlotOptions"]).Refresh;
            SettingsPanel.DataContext = settings;
            if (navigationProvider != null)
                NavigationPlace.Content = new HandPlotWindowNavigationView(navigationProvider, hand => DataContext = HandPlotService.GetHandPlotInfo(hand));
        }
    }
}
