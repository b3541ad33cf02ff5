/*
 * WPF code-behind that loads its markup and lets a button open or close the import submenu.
 */
using System.Windows;
using CalsaLia;

namespace ZenreVex.Import {
    public partial class ImportView {
        public ImportView()
        {
            InitializeComponent();
        }

        private void NotFirstImportButton_OnClick(object sender, RoutedEventArgs e) {
            // Inverting the current state makes repeated clicks alternate between open and closed.
            ImportMenuItem.IsSubmenuOpen = !ImportMenuItem.IsSubmenuOpen;
        }
    }
}
