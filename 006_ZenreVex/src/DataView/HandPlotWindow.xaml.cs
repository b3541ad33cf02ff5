using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The hand details window: the plot of the HandPlotInfo given as DataContext (HandPlotService).
    /// </summary>
    public partial class HandPlotWindow : MaterialWindow
    {
        public HandPlotWindow()
        {
            InitializeComponent();
        }
    }
}
