using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common
{
    /// <summary>
    /// Joins drag sources and drop receivers by type: a source's data goes into a DragInfo under
    /// its runtime type, and a target that is an IDropReceiver of one of those types can take it.
    /// </summary>
    public static class DragDropCastHelper
    {
        /// <summary>
        /// The data a dragged element's view model offers (all items of a multiple source), or
        /// null when the view model is no drag source.
        /// </summary>
        public static DragInfo GetDragData(object dataContext)
        {
            var dragInfo = new DragInfo();

            if (dataContext is IMultipleDragSource multipleSource)
                multipleSource.GetDragDatas().ForEach(dragInfo.AddDataAndCast);
            else if (dataContext is IDragSource source)
                dragInfo.AddDataAndCast(source.GetDragData());
            else
                return null;

            return dragInfo;
        }

        public static bool CanDrop(object target, DragInfo dragInfo)
        {
            return GetReceivable(target, dragInfo).Any();
        }

        /// <summary> Hands every dragged item the target can receive to its Receive. </summary>
        public static void Drop(object target, DragInfo dragInfo)
        {
            foreach (var (receiverType, item) in GetReceivable(target, dragInfo).ToList())
                receiverType.GetMethod(nameof(IDropReceiver<object>.Receive)).Invoke(target, new[] { item });
        }

        private static IEnumerable<(Type receiverType, object item)> GetReceivable(object target, DragInfo dragInfo)
        {
            if (target == null || dragInfo == null)
                yield break;

            foreach (Type receiverType in target.GetType().GetInterfaces()
                         .Where(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IDropReceiver<>)))
            {
                Type itemType = receiverType.GetGenericArguments()[0];
                object item = dragInfo.Datas.Values.FirstOrDefault(itemType.IsInstanceOfType);
                if (item != null)
                    yield return (receiverType, item);
            }
        }
    }
}
