/*
 * Code-behind for a WPF user control whose constructor only loads its XAML through
 * InitializeComponent and adds no logic of its own.
 */
using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    ///     Interaction logic for SelectableMultiEntityView.xaml
    /// </summary>
    public partial class SelectableMultiEntityView : UserControl
    {
        public SelectableMultiEntityView()
        {
            InitializeComponent();
        }

    }
}
