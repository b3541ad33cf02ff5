using System.Windows.Controls;

namespace ZenreVex.Import
{
    /// <summary>
    /// Interaction logic for ImportProfilesDialogView.xaml
    /// </summary>
    public partial class ImportProfilesDialogView : UserControl
    {
        public ImportProfilesDialogView()
        {
            // Loads the XAML layout, which is an empty grid, so the view shows nothing.
            InitializeComponent();
        }
    }
}
