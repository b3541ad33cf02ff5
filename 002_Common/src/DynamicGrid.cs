/*
 * Grid whose row and column definitions track two integer dependency properties. Setting
 * ColumnCount or RowCount runs a static callback that compares the new value with the current
 * number of definitions. It then adds Auto-sized definitions or removes surplus ones from the
 * front until the counts match. Definitions declared in markup count toward the total, so each
 * property sets a target count rather than a number to append.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Common
{
    public class DynamicGrid : Grid
    {
        /// <summary>
        /// The default is 0, and the callback runs only when the value really changes, so setting
        /// the same count again does nothing.
        /// </summary>
        public static readonly DependencyProperty ColumnCountProperty =
            DependencyProperty.Register(
            "ColumnCount", typeof(int), typeof(DynamicGrid),
            new FrameworkPropertyMetadata(0, new PropertyChangedCallback(OnColumnCountPropertyChanged)));

        public static readonly DependencyProperty RowCountProperty =
            DependencyProperty.Register("RowCount", typeof(int), typeof(DynamicGrid),
            new UIPropertyMetadata(0, new PropertyChangedCallback(OnRowCountPropertyChanged)));

        public int ColumnCount
        {
            get { return (int)GetValue(ColumnCountProperty); }
            set { SetValue(ColumnCountProperty, value); }
        }

        public int RowCount
        {
            get { return (int)GetValue(RowCountProperty); }
            set { SetValue(RowCountProperty, value); }
        }

        protected static void OnColumnCountPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var grid = source as Grid;
            // This is the target count minus the current count. For example, asking for 5 with 3
            // existing adds 2 Auto columns, and asking for 2 with 3 existing removes one.
            int change = (int)e.NewValue - grid.ColumnDefinitions.Count;
            if (change > 0)
            {
                for (int i = 0; i < change; i++)
                {
                    var newColumn = new ColumnDefinition();
                    newColumn.Width = GridLength.Auto;
                    grid.ColumnDefinitions.Add(newColumn);
                }
            }
            else
            {
                for (int i = 0; i < Math.Abs(change); i++)
                {
                    // Removal always takes index 0, so the earliest columns go and the later ones
                    // shift left. Children keep their Grid.Column numbers and so may land in a
                    // different column.
                    grid.ColumnDefinitions.RemoveAt(0);
                }
            }
        }

        protected static void OnRowCountPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var grid = source as Grid;
            // Rows follow the same rule: new rows get Auto height and surplus rows are removed
            // from the top.
            int change = (int)e.NewValue - grid.RowDefinitions.Count;
            if (change > 0)
            {
                for (int i = 0; i < change; i++)
                {
                    var newRow = new RowDefinition();
                    newRow.Height = GridLength.Auto;
                    grid.RowDefinitions.Add(newRow);
                }
            }
            else
            {
                for (int i = 0; i < Math.Abs(change); i++)
                {
                    grid.RowDefinitions.RemoveAt(0);
                }
            }
        }

        public void OnColumnsCountsChanged()
        { }
    }
}
