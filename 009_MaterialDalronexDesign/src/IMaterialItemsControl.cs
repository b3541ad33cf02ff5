using System.Windows;
using System.Windows.Controls;

namespace MaterialDalronexDesign {
    /// <summary>
    /// Items control with a selection marker whose items can be moved to another place.
    /// </summary>
    public interface IMaterialItemsControl {
        TabItem GetSelectedTabItem();

        void MoveItem(int fromIndex, int toIndex, Rect finalSlotBounds);

        void ShiftSelectionMarker(double dx, double dy);

        void SetSelectionMarkerMargin(double left, double top);
    }
}
