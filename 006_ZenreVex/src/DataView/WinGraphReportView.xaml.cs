using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Shows a WinGraphReportViewModel (a cash win graph): the lines to draw, the time played and
    /// the graph.
    /// </summary>
    public partial class WinGraphReportView : UserControl
    {
        public WinGraphReportView()
        {
            InitializeComponent();
        }
    }
}
