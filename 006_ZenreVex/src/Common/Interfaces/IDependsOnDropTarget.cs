using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Dragged data that changes with the element it is dragged over.
    /// </summary>
    public interface IDependsOnDropTarget
    {
        void OnDragOver(FrameworkElement dropTarget);
    }
}
