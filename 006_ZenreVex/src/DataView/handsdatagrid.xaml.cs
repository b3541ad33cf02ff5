/*
 * Code-behind for a grid of HandInTabsData rows. It opens a double-clicked hand in the hand plot
 * window, opens the replayer on the selected hand, and exports the listed hands, each time passing
 * every row in the grid's current order. It also tracks the grid's items source. Whenever that
 * collection changes, the first column is collapsed and expanded again so its width is refitted.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Linq;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    ///     Логика взаимодействия для HandsDataGrid.xaml
    /// </summary>
    public partial class HandsDataGrid : UserControl
    {
        public HandsDataGrid()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The collection currently subscribed to, kept so its handler can be detached when the
        /// binding target changes.
        /// </summary>
        private ObservableCollection<HandInTabsData> _subscribedSource;

        void OnHandsDataGridTargetUpdated(object sender, DataTransferEventArgs e)
        {
            // The old source is unsubscribed first, so a rebind never leaves a previous collection
            // resizing this grid's column.
            if (_subscribedSource != null)
            {
                _subscribedSource.CollectionChanged -= OnSrcCollectionChanged;
                _subscribedSource = null;
            }
            if (RootDataGrid.ItemsSource != null)
            {
                _subscribedSource = ((object) RootDataGrid.ItemsSource).Cast<ObservableCollection<HandInTabsData>>();
                _subscribedSource.CollectionChanged += 
                    new NotifyCollectionChangedEventHandler(OnSrcCollectionChanged);
            }
        }

        /// <summary>
        /// A double-clicked hand opens in the hand details window, which steps through the hands of
        /// the grid.
        /// </summary>
        void OnHandDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!(RootDataGrid.SelectedItem is HandInTabsData hand))
                return;

            // Items follows the grid's current sorting and filtering, so navigation order matches
            // the screen, and IndexOf finds the selected hand's start position in that list.
            var hands = RootDataGrid.Items.OfType<HandInTabsData>().Select(x => x.Hand).ToList();
            HandPlotService.OpenHandPlotWindow(hand.Hand, new HandPlotNavigationProvider(hands, hands.IndexOf(hand.Hand)));
        }

        /// <summary>
        /// The replayer opens on the selected hand and lists the hands of the grid.
        /// </summary>
        void OnReplayerClick(object sender, RoutedEventArgs e)
        {
            if (!(RootDataGrid.SelectedItem is HandInTabsData hand))
                return;

            // The replayer list is built from the same rows in the same order, using HandViewProps
            // instead of the bare hand.
            var hands = new HandList.HandViewCollection(RootDataGrid.Items.OfType<HandInTabsData>().Select(x => x.HandViewProps).ToList(), LogSessions.Main);
            Replayer.ReplayerService.ShowReplayer(Replayer.ReplayerViewProps.Create(hand.HandViewProps.WithReplayerHandListProvider(hands)).Build());
        }

        /// <summary>
        /// The hands of the grid are exported to files chosen in a dialog.
        /// </summary>
        async void OnExportClick(object sender, RoutedEventArgs e)
        {
            // The rows are read when the click happens; the export itself continues asynchronously
            // after this handler returns.
            await new Database.ExportHandsHelper().ExportWithDialog(RootDataGrid.Items.OfType<HandInTabsData>().Select(x => x.Hand).ToList(),
                Workflow.Get<Database.Providers.TournamentSummaryRepository>(), false);
        }

        void OnSrcCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Setting the width to zero, forcing a layout pass, then restoring star sizing lets
            // the zero width take effect before the first column is measured again for the changed
            // rows.
            RootDataGrid.Columns[0].Width = new DataGridLength(0);
            RootDataGrid.UpdateLayout();
            RootDataGrid.Columns[0].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
        }
    }
}
