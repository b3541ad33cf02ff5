using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The hand details window (HandPlotService): the plot of a hand.
    /// </summary>
    public partial class HandPlotWindow : MaterialWindow
    {
        /// <summary>
        /// The hand is the DataContext before the view is built, so the plot is built once, for it.
        /// </summary>
        public HandPlotWindow(HandPlotInfo handPlotInfo)
        {
            DataContext = handPlotInfo;
            InitializeComponent();
        }
    }
}
