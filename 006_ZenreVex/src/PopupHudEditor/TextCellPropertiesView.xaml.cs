/*
 * Code-behind for the text cell properties user control. The constructor only loads the XAML
 * layout, and no further behaviour is defined.
 */
using System.Windows;
using System.Windows.Controls;

using ZenreVex.Common;
using ZenreVex.Model;
using System.Windows.Controls.Primitives;

namespace ZenreVex.PopupHudEditor {
    /// <summary>
    /// Логика взаимодействия для TextCellPropertiesView.xaml
    /// </summary>
    public partial class TextCellPropertiesView : UserControl {
        public TextCellPropertiesView() {
            InitializeComponent();
        }
    }
}
