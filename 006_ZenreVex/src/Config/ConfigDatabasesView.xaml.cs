using System.Windows.Controls;

namespace ZenreVex.Config
{
    public partial class ConfigDatabasesView : UserControl
    {
        /// <summary>
        /// The databases page of the settings window (DataContext: ConfigDatabasesViewModel).
        /// </summary>
        public ConfigDatabasesView()
        {
            InitializeComponent();
        }
    }
}
