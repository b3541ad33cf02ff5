using System.Windows.Controls;

namespace ZenreVex.License.Controls
{
    /// <summary>
    /// The main window's subscription panel (SubscriptionViewModel): the trial and subscription
    /// state with their limits and commands, the packs and the PokerMaster add-on.
    /// </summary>
    public partial class SubscriptionView : UserControl
    {
        public SubscriptionView()
        {
            this.InitializeComponent();
        }
    }
}
