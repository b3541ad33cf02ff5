/*
 * Code-behind for a WPF UserControl whose constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Interaction logic for AvailableFilterGroupsView.xaml
    /// </summary>
    public partial class AvailableFilterGroupsView : UserControl
    {
        public AvailableFilterGroupsView()
        {
            InitializeComponent();
        }
    }
}
