using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// Places an element in the cells of the Grid it is added to, returning the element.
    /// </summary>
    public static class GridPlacementExtensions
    {
        public static T SetRowAndColumn<T>(this T element, int row, int column) where T : UIElement
        {
            Grid.SetRow(element, row);
            Grid.SetColumn(element, column);
            return element;
        }

        public static T SetGridSpan<T>(this T element, int columnSpan, int rowSpan) where T : UIElement
        {
            Grid.SetColumnSpan(element, columnSpan);
            Grid.SetRowSpan(element, rowSpan);
            return element;
        }
    }
}
