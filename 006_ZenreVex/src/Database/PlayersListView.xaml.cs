/*
 * Code-behind for a players list control: a double-click in the data grid sends the selected row
 * to the view model's OpenMainPopupCommand.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenreVex.Database
{
    public partial class PlayersListView : UserControl
    {
        public PlayersListView()
        {
            this.InitializeComponent();
        }

        void dataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            object selectedItem = (sender as DataGrid).SelectedItem;

            // A double-click with no selected row does nothing; the DataContext must be a
            // PlayersListViewModel, or the cast throws.
            if (selectedItem != null)
            {
                ((PlayersListViewModel)this.DataContext).OpenMainPopupCommand.Execute(selectedItem);
            }
        }
    }
}
