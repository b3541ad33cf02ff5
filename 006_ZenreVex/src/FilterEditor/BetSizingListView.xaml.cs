using System.Windows.Controls;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Interaction logic for BetSizingListView.xaml
    /// </summary>
    public partial class BetSizingListView : UserControl
    {
        /// <summary>
        /// The bound view model is supplied from outside; this only loads the XAML.
        /// </summary>
        public BetSizingListView()
        {
            InitializeComponent();
        }
    }
}
