using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// A window's navigation menu (NavigationMenuViewModel): its title and the program's windows.
    /// </summary>
    public partial class NavigationMenuView : UserControl
    {
        public NavigationMenuView()
        {
            InitializeComponent();
        }
    }
}
