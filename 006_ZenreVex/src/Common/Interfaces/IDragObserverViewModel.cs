using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// A view model moved or resized by the thumbs of its view: told the start size, each shift
    /// with the side of the dragged thumb, and the end.
    /// </summary>
    public interface IDragObserverViewModel
    {
        void OnDragStarted(double actualWidth, double actualHeight);

        void OnDragDelta(double shiftX, double shiftY, HorizontalAlignment thumbHorizontalAlignment, VerticalAlignment thumbVerticalAlightment);

        void OnDragCompleted();
    }
}
