/*
 * Code-behind for the export dialog view; its constructor only loads the XAML-defined component.
 */
using System.Windows.Controls;
using ZenreVex.DataModel;

namespace ZenreVex.DataView.Services;

public partial class ExportPreflopRangeDialogView : UserControl {
    public ExportPreflopRangeDialogView() {
        InitializeComponent();
    }
}
