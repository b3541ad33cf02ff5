namespace ZenreVex.DataView
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for HandsTabsView.xaml
    /// </summary>
    public partial class HandsTabsView : UserControl
    {
        public HandsTabsView()
        {
            InitializeComponent();
        }
    }
}
