using System.Windows.Controls;

namespace ZenreVex.Hud
{
	/// <summary>
	/// The menu of a table's HUD (HudMenuViewModel): the pop-ups and HUD-lock switches, the
	/// table's last notable hands and the switch of its HUD profile or game type.
	/// </summary>
	public partial class HudMenuView : UserControl
	{
		public HudMenuView()
		{
			InitializeComponent();
		}
	}
}
