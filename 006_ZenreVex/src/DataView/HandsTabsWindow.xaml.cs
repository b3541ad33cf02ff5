namespace ZenreVex.DataView
{
    using System.Windows;
    using System.Windows.Controls;
    using MaterialDalronexDesign;

    /// <summary>
    /// Interaction logic for HandsTabsWindow.xaml
    /// </summary>
    public partial class HandsTabsWindow : MaterialWindow
    {
        /// <summary>
        /// Shows the HandsTabsViewModel given as DataContext.
        /// </summary>
        public HandsTabsWindow()
        {
            InitializeComponent();
        }
    }
}
