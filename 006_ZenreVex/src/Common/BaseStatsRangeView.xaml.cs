using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// Логика взаимодействия для BaseStatsRangeView.xaml
    /// </summary>
    public partial class BaseStatsRangeView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML layout, so it must run before any named element is
        /// touched.
        /// </summary>
        public BaseStatsRangeView()
        {
            InitializeComponent();
        }
    }
}
