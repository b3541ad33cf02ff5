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
