using System.Windows.Controls;
using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Fluent helpers that build panels in code; each adds to the panel and returns what it added.
    /// </summary>
    public static class PanelExtensions
    {
        public static T AddChild<T>(this Panel panel, T child) where T : UIElement
        {
            panel.Children.Add(child);
            return child;
        }

        /// <summary>
        /// Adds the child to the grid cell (column, row) with the given spans; a non-zero margin is
        /// set on all four sides.
        /// </summary>
        public static T AddChild<T>(this Grid grid, T child, int column = 0, int row = 0, double margin = 0.0, int columnSpan = 1, int rowSpan = 1) where T : UIElement
        {
            Grid.SetColumn(child, column);
            Grid.SetRow(child, row);
            Grid.SetColumnSpan(child, columnSpan);
            Grid.SetRowSpan(child, rowSpan);
            if (margin != 0.0 && child is FrameworkElement element)
                element.Margin = new Thickness(margin);
            grid.Children.Add(child);
            return child;
        }

        /// <summary>
        /// Appends count columns of the given width and returns the grid.
        /// </summary>
        public static Grid AddColumns(this Grid grid, int count, GridLength width)
        {
            for (int i = 0; i < count; i++)
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = width });
            return grid;
        }

        /// <summary>
        /// Appends count auto-sized columns and returns the grid.
        /// </summary>
        public static Grid AddColumns(this Grid grid, int count)
        {
            return grid.AddColumns(count, GridLength.Auto);
        }

        /// <summary>
        /// Appends count columns of the given width, each at least minWidth wide, and returns the grid.
        /// </summary>
        public static Grid AddColumns(this Grid grid, int count, GridLength width, double minWidth)
        {
            for (int i = 0; i < count; i++)
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = width, MinWidth = minWidth });
            return grid;
        }

        /// <summary>
        /// Appends count rows of the given height (auto-sized by default) and returns the grid.
        /// </summary>
        public static Grid AddRows(this Grid grid, int count)
        {
            return grid.AddRows(count, GridLength.Auto);
        }

        /// <summary>
        /// Appends one row of the given unit and value (an auto-sized row by default) and returns the grid.
        /// </summary>
        public static Grid AddRow(this Grid grid, GridUnitType unitType = GridUnitType.Auto, double value = 1)
        {
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(value, unitType) });
            return grid;
        }

        public static Grid AddRows(this Grid grid, int count, GridLength height)
        {
            for (int i = 0; i < count; i++)
                grid.RowDefinitions.Add(new RowDefinition { Height = height });
            return grid;
        }

        /// <summary>
        /// Adds the child to the grid cell (column, row), as AddChild does.
        /// </summary>
        public static T Add<T>(this Grid grid, T child, int column, int row) where T : UIElement
        {
            return grid.AddChild(child, column, row);
        }

        /// <summary>
        /// Adds a horizontal stack panel in the grid cell (column, row) and returns it.
        /// </summary>
        public static StackPanel AddHorizontalStackPanel(this Grid grid, int column, int row)
        {
            return grid.AddChild(new StackPanel { Orientation = Orientation.Horizontal }, column, row);
        }

        /// <summary>
        /// Adds the children in order, skipping nulls (left out parts), and returns the panel.
        /// </summary>
        public static T WithChildren<T>(this T panel, params UIElement[] children) where T : Panel
        {
            foreach (UIElement child in children)
            {
                if (child != null)
                    panel.Children.Add(child);
            }
            return panel;
        }

        public static TextBlock AddTextBlock(this Panel panel, string text)
        {
            return panel.AddChild(new TextBlock { Text = text });
        }

        public static StackPanel AddHorizontalStackPanel(this Panel panel)
        {
            return panel.AddChild(new StackPanel { Orientation = Orientation.Horizontal });
        }

        public static ColumnDefinition ToColumnDefinition(this GridLength width)
        {
            return new ColumnDefinition { Width = width };
        }

        public static RowDefinition ToRowDefinition(this GridLength height)
        {
            return new RowDefinition { Height = height };
        }

        public static ColumnDefinition WithMinWidth(this ColumnDefinition column, double minWidth)
        {
            column.MinWidth = minWidth;
            return column;
        }

        public static RowDefinition WithMinHeight(this RowDefinition row, double minHeight)
        {
            row.MinHeight = minHeight;
            return row;
        }
    }
}
