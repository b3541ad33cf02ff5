/*
 * An empty UserControl subclass whose behaviour all comes from UserControl.
 */
namespace ZenreVex.Common.Controls.CustomControls.Dialogs.RoomsDialog {
  using System.Windows.Controls;

  public class RoomsDialogView : UserControl {
  }
}
