using System.Windows.Controls;
using Common;
using ZenreVex.Hud.Indicators;

namespace ZenreVex.Hud
{
	/// <summary>
	/// The warning that PokerMaster needs a new login, shown while the indicator the live module
	/// registers is active.
	/// </summary>
	public partial class PokerMasterReloginRequiredIndicatorView : UserControl
	{
		public PokerMasterReloginRequiredIndicatorView()
		{
			InitializeComponent();
			DataContext = Workflow.Get<PokerMasterReloginRequiredIndicator>();
		}
	}
}
