/*
 * Code-behind that only loads the control's markup-defined content.
 */
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    public partial class MassCloneDialogView : UserControl
    {
        public MassCloneDialogView()
        {
            InitializeComponent();
        }
    }
}
