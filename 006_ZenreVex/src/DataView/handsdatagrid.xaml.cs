using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Common;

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
        /// Runs when a binding on the grid updates its target. The cast requires ItemsSource to be
        /// an ObservableCollection&lt;HandInTabsData&gt;.
        /// </summary>
        void OnHandsDataGridTargetUpdated(object sender, DataTransferEventArgs e)
        {
            if (RootDataGrid.ItemsSource != null)
            {
                ((object) RootDataGrid.ItemsSource).Cast<ObservableCollection<HandInTabsData>>().CollectionChanged += 
                    new NotifyCollectionChangedEventHandler(OnSrcCollectionChanged);
            }
        }

        /// <summary>
        /// A double-clicked hand opens in the hand details window.
        /// </summary>
        void OnHandDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (RootDataGrid.SelectedItem is HandInTabsData hand)
                HandPlotService.OpenFromHandViewProps(hand.HandViewProps);
        }

        /// <summary>
        /// Shrinking the first column to zero, forcing layout, then restoring star width makes the
        /// column re-measure against the changed rows.
        /// </summary>
        void OnSrcCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RootDataGrid.Columns[0].Width = new DataGridLength(0);
            RootDataGrid.UpdateLayout();
            RootDataGrid.Columns[0].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
        }
    }
}
