/*
 * An expander that, when it is expanded after it has loaded, finds its parent window and passes it
 * to PinableWindowHelper.PinIfPinable; before loading, or with no parent window, only the base
 * behaviour runs.
 */
using System.Windows.Controls;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView.AutoDescriptions;

public class AutoDescriptionORContainer : Expander {
    protected override void OnExpanded() {
        base.OnExpanded();
        if (!IsLoaded) {
            return;
        }
        var parentWindow = this.FindParentWindow();
        if (parentWindow == null) {
            return;
        }
        PinableWindowHelper.PinIfPinable(parentWindow);
    }
}
