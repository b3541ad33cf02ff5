/*
 * Code-behind for a WPF user control whose constructor only loads its XAML markup through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.License.Controls
{
    /// <summary>
    /// Interaction logic for PokerMasterSubscriptionView.xaml
    /// </summary>
    public partial class PokerMasterSubscriptionView : UserControl
    {
        public PokerMasterSubscriptionView()
        {
            this.InitializeComponent();
        }
    }
}
