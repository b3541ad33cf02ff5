using System.Windows.Controls;

namespace ZenreVex.Config
{
    public partial class ConfigDatabasesView : UserControl
    {
        /// <summary>
        /// Shows an empty grid; the database screen has no controls here.
        /// </summary>
        public ConfigDatabasesView()
        {
            InitializeComponent();
        }
    }
}
