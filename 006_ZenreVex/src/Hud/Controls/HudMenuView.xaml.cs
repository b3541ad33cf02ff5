using System.Windows.Controls;

namespace ZenreVex.Hud
{
	/// <summary>
	/// The menu of a table's HUD (HudMenuViewModel): the pop-ups and HUD-lock switches and the
	/// table's last notable hands.
	/// </summary>
	public partial class HudMenuView : UserControl
	{
		public HudMenuView()
		{
			InitializeComponent();
		}
	}
}
