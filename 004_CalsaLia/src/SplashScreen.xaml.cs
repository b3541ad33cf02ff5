using System.Windows;

namespace CalsaLia
{
    /// <summary>
    /// Shown while the program loads: what it is doing, and whether it waits for the server.
    /// </summary>
    public partial class SplashScreen : Window
    {
        public SplashScreen()
        {
            InitializeComponent();
        }
    }
}
