using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// Fluent helpers that lay out a grid in code: rows and columns appended at the end, children
    /// placed in a cell.
    /// </summary>
    public static class GridExtensions
    {
        public static Grid AddColumn(this Grid grid, GridUnitType unitType = GridUnitType.Star, double value = 1)
        {
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(unitType == GridUnitType.Auto ? 1 : value, unitType) });
            return grid;
        }

        public static Grid AddRow(this Grid grid, GridUnitType unitType = GridUnitType.Star, double value = 1)
        {
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(unitType == GridUnitType.Auto ? 1 : value, unitType) });
            return grid;
        }

        public static Grid AddRows(this Grid grid, int count)
        {
            for (int i = 0; i < count; i++)
                grid.AddRow();
            return grid;
        }

        public static Grid AddRowAutoHeight(this Grid grid)
        {
            return grid.AddRow(GridUnitType.Auto);
        }

        public static Grid AddRowsAutoHeight(this Grid grid, int count)
        {
            for (int i = 0; i < count; i++)
                grid.AddRowAutoHeight();
            return grid;
        }

        /// <summary>
        /// Places the child in the cell (column, row) with the given spans, as AddChild does.
        /// </summary>
        public static T Add<T>(this Grid grid, T child, int column, int row, double margin, int columnSpan, int rowSpan) where T : UIElement
        {
            return grid.AddChild(child, column, row, margin, columnSpan, rowSpan);
        }

        /// <summary>
        /// A text block in the font given, placed in the cell (column, row) with the given spans.
        /// </summary>
        public static TextBlock AddTextBlock(this Grid grid, string text, FontOptions font, int column, int row, int columnSpan, int rowSpan)
        {
            return grid.AddChild(new TextBlock { Text = text }.WithFontOptions(font), column, row, 0.0, columnSpan, rowSpan);
        }
    }
}
