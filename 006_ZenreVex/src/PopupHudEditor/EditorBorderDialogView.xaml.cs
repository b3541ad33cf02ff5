/*
 * WPF user control code-behind for the border dialog. Its constructor only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor {
    /// <summary>
    /// Логика взаимодействия для EditorBorderDialogView.xaml
    /// </summary>
    public partial class EditorBorderDialogView : UserControl {
        public EditorBorderDialogView() {
            InitializeComponent();
        }
    }
}
