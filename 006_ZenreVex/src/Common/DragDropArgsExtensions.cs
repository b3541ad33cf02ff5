using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Reads what a drag carries: the DragInfo the drag source passed to DoDragDrop (as HandView
    /// and DragDropController do).
    /// </summary>
    public static class DragDropArgsExtensions
    {
        /// <summary>
        /// The dragged data of type T, or default(T) when the drag carries no DragInfo or no T.
        /// </summary>
        public static T GetDragData<T>(this DragEventArgs e)
        {
            var dragInfo = e.Data.GetData(typeof(DragInfo)) as DragInfo;
            return dragInfo == null ? default(T) : dragInfo.GetData<T>();
        }
    }
}
