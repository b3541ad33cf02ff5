/*
 * Code-behind for the MarkedHandLabelView user control. Construction only loads the content
 * defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.Controls
{
    /// <summary>
    /// Логика взаимодействия для MarkedHandLabelView.xaml
    /// </summary>
    public partial class MarkedHandLabelView : UserControl
    {
        public MarkedHandLabelView()
        {
            InitializeComponent();
        }
    }
}
