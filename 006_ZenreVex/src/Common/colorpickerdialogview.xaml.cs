using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// Interaction logic for ColorPickerDialogView.xaml
    /// </summary>
    public partial class ColorPickerDialogView : UserControl
    {
        /// <summary>
        /// Loads the empty markup named colorPickerDialogView; the control adds no logic of its
        /// own.
        /// </summary>
        public ColorPickerDialogView()
        {
            InitializeComponent();
        }
    }
}
