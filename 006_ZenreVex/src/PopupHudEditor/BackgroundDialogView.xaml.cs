/*
 * WPF user control code-behind whose only work is loading its XAML-defined layout in the
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor {
    /// <summary>
    /// Логика взаимодействия для BackgroundDialogView.xaml
    /// </summary>
    public partial class BackgroundDialogView : UserControl {
        public BackgroundDialogView() {
            InitializeComponent();
        }
    }
}
