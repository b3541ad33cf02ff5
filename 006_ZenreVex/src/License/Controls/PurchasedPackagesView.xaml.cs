/*
 * Code-behind for a WPF user control whose constructor only loads its XAML markup through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.License.Controls
{
    /// <summary>
    /// Interaction logic for PurchasedPackagesView.xaml
    /// </summary>
    public partial class PurchasedPackagesView : UserControl
    {
        public PurchasedPackagesView()
        {
            this.InitializeComponent();
        }
    }
}
