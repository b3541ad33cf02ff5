/*
 * An empty UserControl subclass whose behaviour all comes from UserControl.
 */
namespace ZenreVex.Common.Controls.CustomControls.PlayerAliases {
  using System.Windows.Controls;

  public class ConfigAliasesView : UserControl {
  }
}
