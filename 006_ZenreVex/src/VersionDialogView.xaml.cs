/*
 * Code-behind that only loads the XAML-defined version dialog.
 */
using System.Windows.Controls;

namespace ZenreVex
{
    public partial class VersionDialogView : UserControl
    {
        public VersionDialogView()
        {
            InitializeComponent();
        }
    }
}
