/*
 * Attached properties that extend a WPF DataGrid in three independent ways: mirroring a bindable
 * column collection into the grid's Columns, replacing header-click sorting with a per-column
 * ICustomSorter applied to a ListCollectionView, and driving a single descending sort from a
 * column id string. Per-grid state lives in attached properties or in event subscriptions on the
 * grid, so the static class holds only property identifiers. The column id sort needs ColumnId set
 * on the columns, and it is re-applied whenever ItemsSource changes or the grid is loaded again.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ZenreVex.Common
{
    public class DataGridHelper
    {
        #region BindableColumns
        /// <summary>
        /// Whenever the attached collection is replaced, the callback rebuilds the grid's Columns
        /// from it and then subscribes to its CollectionChanged, so later edits to the collection
        /// are replayed on the grid.
        /// </summary>
        public static readonly DependencyProperty BindableColumnsProperty = DependencyProperty.RegisterAttached(
            "BindableColumns",
            typeof(ObservableCollection<DataGridColumn>),
            typeof(DataGridHelper),
            new UIPropertyMetadata(
                new ObservableCollection<DataGridColumn>(),
                (a, b) =>
                {
                    var dataGrid = a as DataGrid;
                    var observableCollection =
                        b.NewValue as ObservableCollection<DataGridColumn>;

                    // Columns are cleared before the null check, so setting the property to null
                    // leaves the grid with no columns.
                    dataGrid.Columns.Clear();
                    if (observableCollection == null) return;
                    
                    foreach(var column in observableCollection)
                        dataGrid.Columns.Add(column);

                    // Each change action is mapped onto the matching Columns operation; for
                    // example, moving the collection item at index 2 to index 0 moves grid column
                    // 2 to position 0, keeping both lists in the same order.
                    observableCollection.CollectionChanged += (sender, e2) =>
                    {
                        if (e2.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                        {
                            foreach (var column in e2.NewItems)
                                dataGrid.Columns.Add(column as DataGridColumn);
                        }
                        else if (e2.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Move)
                        {
                            dataGrid.Columns.Move(e2.OldStartingIndex, e2.NewStartingIndex);
                        }
                        else if (e2.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
                        {
                            foreach (var column in e2.OldItems)
                                dataGrid.Columns.Remove(column as DataGridColumn);
                        }
                        else if (e2.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace)
                        {
                            // Only the first new item is written at NewStartingIndex, which
                            // matches the single-item Replace that an ObservableCollection indexer
                            // assignment raises.
                            dataGrid.Columns[e2.NewStartingIndex] = e2.NewItems[0] as DataGridColumn;
                        }
                        else if (e2.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
                        {
                            // Reset carries no item lists, so the grid columns are rebuilt by
                            // re-reading the whole collection.
                            dataGrid.Columns.Clear();
                            foreach (var column in observableCollection)
                                dataGrid.Columns.Add(column);
                        }
                    };
                }));

        public static void SetBindableColumns(DependencyObject element, ObservableCollection<DataGridColumn> value)
        {
            element.SetValue(BindableColumnsProperty, value);
        }
        public static ObservableCollection<DataGridColumn> GetBindableColumns(DependencyObject element)
        {
            return (ObservableCollection<DataGridColumn>)element.GetValue(BindableColumnsProperty);
        }

        #endregion

        #region CustomSorting

        /// <summary>
        /// Attached to a DataGridColumn; holds the comparer that Grid_Sorting installs on the view
        /// when that column is sorted.
        /// </summary>
        public static readonly DependencyProperty CustomSorterProperty = DependencyProperty.RegisterAttached("CustomSorter",
            typeof(ICustomSorter),
            typeof(DataGridHelper));

        public static ICustomSorter GetCustomSorter(DataGridColumn gridColumn)
        {
            return (ICustomSorter)gridColumn.GetValue(CustomSorterProperty);
        }

        public static void SetCustomSorter(DataGridColumn gridColumn, ICustomSorter value)
        {
            gridColumn.SetValue(CustomSorterProperty, value);
        }

        /// <summary>
        /// Turning this on for a grid is what routes its Sorting event to Grid_Sorting.
        /// </summary>
        public static readonly DependencyProperty AllowCustomSortProperty =
            DependencyProperty.RegisterAttached("AllowCustomSort", typeof(bool), typeof(DataGridHelper),
            new UIPropertyMetadata(false, AllowCustomSortPropertyChanged));

        public static bool GetAllowCustomSort(DataGrid grid)
        {
            return (bool)grid.GetValue(AllowCustomSortProperty);
        }

        public static void SetAllowCustomSort(DataGrid grid, bool value)
        {
            grid.SetValue(AllowCustomSortProperty, value);
        }

        private static void AllowCustomSortPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is DataGrid grid)) return;

            // Only a false-to-true change subscribes and a true-to-false change unsubscribes, so
            // the handler is attached at most once per grid.
            if (!((bool)e.OldValue) && ((bool)e.NewValue))
                grid.Sorting += Grid_Sorting;
            else
                grid.Sorting -= Grid_Sorting;
        }

        /// <summary>
        /// Replaces the DataGrid's built-in sort for columns that carry a custom sorter; columns
        /// without one fall through to the default sorting because e.Handled stays false.
        /// </summary>
        private static void Grid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            var grid = sender as DataGrid;
            if (grid == null || !GetAllowCustomSort(grid)) return;

            // Only a ListCollectionView exposes CustomSort, so the items source itself must be
            // one; otherwise any Sorting event on the grid throws, even for a column without a
            // sorter.
            var view = grid.ItemsSource as ListCollectionView;
            if (view == null)
                throw new Exception("The DataGrid's ItemsSource property must be of type, ListCollectionView");

            var sorter = GetCustomSorter(e.Column);

            // The direction below flips on the column's current state: an unsorted (null) or
            // descending column becomes Ascending and an ascending one becomes Descending, so the
            // first click always sorts ascending.
            if (sorter == null) return;

            // Let the DataGrid know that we are handling the column sorting
            e.Handled = true;

            // Toggle between the ascending and descending states of the column
            var sortDirection = e.Column.SortDirection != ListSortDirection.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending;
            
            // Save the sort direction is the sorter if you need it outside the datagrid
            sorter.SortDirection = sortDirection;

            // Let the DataGrid Column know what direction it is sorting
            e.Column.SortDirection = sortDirection;
            
            // Set the Sorter and force a refresh
            view.CustomSort = sorter;
        }

        #endregion

        #region TwoWaySortHelper

        /// <summary>
        /// Attached to a column; SortData compares it by string equality with SortingColumnId to
        /// decide which column to sort.
        /// </summary>
        public static readonly DependencyProperty ColumnIdProperty =
            DependencyProperty.RegisterAttached("ColumnId",
                typeof(string),
                typeof(DataGridHelper),
                new PropertyMetadata(null));

        /// <summary>
        /// Column id property getter.
        /// </summary>
        public static string GetColumnId(DependencyObject obj)
        {
            return (string)obj.GetValue(ColumnIdProperty);
        }

        /// <summary>
        /// Column id property setter.
        /// </summary>
        public static void SetColumnId(DependencyObject obj, string value)
        {
            obj.SetValue(ColumnIdProperty, value);
        }

        /// <summary>
        /// Set on the DataGrid; each change runs SortingColumnIdChanged, which both installs the
        /// ItemsSource tracking and applies the sort.
        /// </summary>
        public static readonly DependencyProperty SortingColumnIdProperty =
            DependencyProperty.RegisterAttached("SortingColumnId",
                typeof(string),
                typeof(DataGridHelper),
                new FrameworkPropertyMetadata(null, new PropertyChangedCallback(SortingColumnIdChanged)));

        /// <summary>
        /// Sortable column id property getter.
        /// </summary>
        public static string GetSortingColumnId(DependencyObject obj)
        {
            return (string)obj.GetValue(SortingColumnIdProperty);
        }

        /// <summary>
        /// Sortable column id property setter.
        /// </summary>
        public static void SetSortingColumnId(DependencyObject obj, string value)
        {
            obj.SetValue(SortingColumnIdProperty, value);
        }

        /// <summary>
        /// Per-grid flag recording whether ItemsSourceChanged is currently registered, so the
        /// Loaded, Unloaded and SortingColumnIdChanged handlers add or remove that registration
        /// only once.
        /// </summary>
        public static readonly DependencyProperty SubscribedOnItemsChangedProperty =
            DependencyProperty.RegisterAttached("SubscribedOnItemsChanged",
                typeof(bool),
                typeof(DataGridHelper),
                new PropertyMetadata(false));

        public static bool GetSubscribedOnItemsChanged(DependencyObject obj)
        {
            return (bool)obj.GetValue(SubscribedOnItemsChangedProperty);
        }

        public static void SetSubscribedOnItemsChanged(DependencyObject obj, bool value)
        {
            obj.SetValue(SubscribedOnItemsChangedProperty, value);
        }

        /// <summary>
        /// Defaults to true; when false, SortData only marks the column header's direction and adds
        /// no SortDescription, leaving the item order untouched.
        /// </summary>
        public static readonly DependencyProperty ToSortInUIThreadProperty =
            DependencyProperty.RegisterAttached("ToSortInUIThread",
                typeof(bool),
                typeof(DataGridHelper),
                new PropertyMetadata(true));

        public static bool GetToSortInUIThread(DependencyObject obj)
        {
            return (bool)obj.GetValue(ToSortInUIThreadProperty);
        }

        public static void SetToSortInUIThread(DependencyObject obj, bool value)
        {
            obj.SetValue(ToSortInUIThreadProperty, value);
        }

        /// <summary>
        /// The target must be a DataGrid, or the cast throws InvalidCastException.
        /// </summary>
        private static void SortingColumnIdChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var dataGrid = (DataGrid)dependencyObject;
            // The first change on a grid registers for ItemsSource changes and for Loaded and
            // Unloaded; later changes skip this while the flag is set.
            if (!GetSubscribedOnItemsChanged(dataGrid))
            {
                var dependencyPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, typeof(DataGrid));
                if (dependencyPropertyDescriptor != null)
                    dependencyPropertyDescriptor.AddValueChanged(dataGrid, ItemsSourceChanged);

                SetSubscribedOnItemsChanged(dataGrid, true);
                // Removing before adding keeps exactly one subscription even if this block runs
                // again after Unloaded cleared the flag.
                dataGrid.Loaded -= DataGrid_Loaded;
                dataGrid.Loaded += DataGrid_Loaded;
                dataGrid.Unloaded -= DataGrid_Unloaded;
                dataGrid.Unloaded += DataGrid_Unloaded;


            }
            if (args.OldValue != args.NewValue)
                SortData(dataGrid, (string)args.NewValue);
        }

        /// <summary>
        /// Unloading drops the ItemsSource registration and clears the flag but keeps the Loaded
        /// handler, so a later reload can register again.
        /// </summary>
        private static void DataGrid_Unloaded(object sender, RoutedEventArgs e)
        {
            var dataGrid = (DataGrid)sender;
            if (!GetSubscribedOnItemsChanged(dataGrid)) return;
            DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, typeof(DataGrid))?.RemoveValueChanged(dataGrid, ItemsSourceChanged);
            SetSubscribedOnItemsChanged(dataGrid, false);
        }

        /// <summary>
        /// Re-registers after an unload and immediately calls ItemsSourceChanged, because the items
        /// source may have been replaced while the grid was not listening.
        /// </summary>
        private static void DataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            var dataGrid = (DataGrid)sender;
            if (GetSubscribedOnItemsChanged(dataGrid)) return;
            DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, typeof(DataGrid))?.AddValueChanged(dataGrid, ItemsSourceChanged);
            SetSubscribedOnItemsChanged(dataGrid, true);
            ItemsSourceChanged(dataGrid, EventArgs.Empty);
        }

        /// <summary>
        /// Re-applies the current sort id whenever ItemsSource changes; a null id leaves the grid
        /// as it is.
        /// </summary>
        private static void ItemsSourceChanged(object sender, EventArgs e)
        {
            var dataGrid = (DataGrid)sender;
            if (GetSortingColumnId(dataGrid) != null)
                SortData(dataGrid, GetSortingColumnId(dataGrid));
        }

        /// <summary>
        /// Makes the matching column the sorted one: with columns whose ids are "A", "B" and "C"
        /// and sortingColumnId "B", column B gets Descending and a descending SortDescription on
        /// its SortMemberPath, while A and C get a null direction.
        /// </summary>
        private static void SortData(DataGrid dataGrid, string sortingColumnId)
        {
            // Clearing first discards any sort left from a header click or an earlier id, so only
            // descriptions added in this loop remain.
            dataGrid.Items.SortDescriptions.Clear();
            foreach (var column in dataGrid.Columns)
            {
                if (GetColumnId(column) == sortingColumnId)
                {
                    if (GetToSortInUIThread(dataGrid))
                        dataGrid.Items.SortDescriptions.Add(new SortDescription(column.SortMemberPath, ListSortDirection.Descending));

                    // The header direction is set even when ToSortInUIThread is false, so the sort
                    // arrow appears although no SortDescription was added.
                    column.SortDirection = ListSortDirection.Descending;
                }
                else
                    column.SortDirection = null;
            }
        }

        #endregion
    }
}
