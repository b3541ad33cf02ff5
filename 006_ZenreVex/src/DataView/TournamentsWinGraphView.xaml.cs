using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Shows a TournamentsWinGraphViewModel: its summary and its net won line.
    /// </summary>
    public partial class TournamentsWinGraphView : UserControl
    {
        public TournamentsWinGraphView()
        {
            InitializeComponent();
        }
    }
}
