using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The grid that holds the editor's cells of a stats table (its DataContext): one column and
    /// row per table column and row, one StatsTableCellViewManual per cell, rebuilt when the table's
    /// size or cells change; a cell whose span changes has it redrawn.
    /// </summary>
    public class StatsTableGrid : Grid
    {
        private StatsTableViewModel table;

        public StatsTableGrid()
        {
            DataContextChanged += (sender, e) => Attach(e.NewValue as StatsTableViewModel);
        }

        private void Attach(StatsTableViewModel newTable)
        {
            if (table != null)
            {
                table.PropertyChanged -= OnTablePropertyChanged;
                table.Cells.CollectionChanged -= OnCellsChanged;
            }

            table = newTable;
            if (table != null)
            {
                table.PropertyChanged += OnTablePropertyChanged;
                table.Cells.CollectionChanged += OnCellsChanged;
            }

            Rebuild();
        }

        private void OnTablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(StatsTableViewModel.Cells))
                Attach(table);
            else if (e.PropertyName == nameof(StatsTableViewModel.ColumnsCount) || e.PropertyName == nameof(StatsTableViewModel.RowsCount))
                Rebuild();
        }

        private void OnCellsChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

        /// <summary>
        /// The cell views get their view model before they join the grid, as they read it when
        /// they are initialized.
        /// </summary>
        private void Rebuild()
        {
            Children.Clear();
            ColumnDefinitions.Clear();
            RowDefinitions.Clear();
            if (table == null)
                return;

            for (int column = 0; column < table.ColumnsCount; column++)
                ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            for (int row = 0; row < table.RowsCount; row++)
                RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            foreach (StatsTableCellViewModel cell in table.Cells)
            {
                var view = new StatsTableCellViewManual { DataContext = cell };
                SelectableController.SetEnabled(view, true);
                SelectableController.SetToSelectOnRightClick(view, true);
                Place(view, cell);
                Children.Add(view);
            }
        }

        private static void Place(UIElement view, StatsTableCellViewModel cell)
        {
            SetColumn(view, cell.Column);
            SetRow(view, cell.Row);
            SetColumnSpan(view, cell.ColumnSpan);
            SetRowSpan(view, cell.RowSpan);
        }

        /// <summary>
        /// Redrawn when a cell's span changed: every cell takes its place and span again.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            foreach (FrameworkElement view in Children)
            {
                if (view.DataContext is StatsTableCellViewModel cell)
                    Place(view, cell);
            }

            base.OnRender(dc);
        }
    }
}
