/*
 * Code-behind for the groups tab view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace ZenreVex.FilterEditor
{
    public partial class GroupsTabView : UserControl
    {
        public GroupsTabView()
        {
            InitializeComponent();
        }

    }
}
