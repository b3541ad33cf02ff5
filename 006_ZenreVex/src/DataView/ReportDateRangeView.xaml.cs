using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The date range of a report or of the sessions (a ReportDateRangeViewModel): a button showing
    /// the applied range that opens the choice of a range.
    /// </summary>
    public partial class ReportDateRangeView : UserControl
    {
        public ReportDateRangeView()
        {
            InitializeComponent();
        }
    }
}
