using System.Windows;
using System.Windows.Threading;
using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// ExportProgressWindow.xaml
    /// </summary>
    public partial class ExportProgressWindow : Window
    {
        public ExportProgressWindow()
        {
            InitializeComponent();
        }

    }
}
