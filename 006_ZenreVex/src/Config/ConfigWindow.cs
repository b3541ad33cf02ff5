using System.Windows;

namespace ZenreVex.Config
{
    /// <summary>
    /// The window of the program's settings (ConfigView).
    /// </summary>
    public class ConfigWindow : Window
    {
        public ConfigWindow()
        {
            Title = "Settings";
            Width = 900;
            Height = 650;
            Content = new ConfigView();
            Common.WindowPositionSaver.SetEnable(this, true);
        }
    }
}
