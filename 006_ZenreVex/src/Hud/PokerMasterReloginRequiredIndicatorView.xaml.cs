using System.Windows.Controls;

namespace ZenreVex.Hud
{
	public partial class PokerMasterReloginRequiredIndicatorView : UserControl
	{
	}
}
