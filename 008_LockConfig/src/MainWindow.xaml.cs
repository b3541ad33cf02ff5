/*
 * Window that binds to a new MainWindowViewModel and runs its Lock when the lock button is
 * clicked.
 */
using System.Windows;

namespace LockConfig
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = new MainWindowViewModel();
        }

        /// <summary>
        /// The cast requires DataContext to still be the view model set in the constructor.
        /// </summary>
        private void Lock_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindowViewModel)DataContext).Lock();
        }
    }
}
