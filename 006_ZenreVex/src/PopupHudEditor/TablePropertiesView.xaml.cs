/*
 * Code-behind for the table properties user control. The constructor only loads the XAML layout,
 * and no other logic is defined here.
 */
using System.Windows;
using System.Windows.Controls;

using ZenreVex.Common;
using static System.Net.Mime.MediaTypeNames;
using MaterialDalronexDesign;

namespace ZenreVex.PopupHudEditor {
    /// <summary>
    /// Логика взаимодействия для TablePropertiesView.xaml
    /// </summary>
    public partial class TablePropertiesView : UserControl {
        public TablePropertiesView() {
            InitializeComponent();
        }
    }
}
