using System.Collections.Generic;

namespace ZenreVex.Common
{
    /// <summary> A drag source that can carry several items at once. </summary>
    public interface IMultipleDragSource : IDragSource
    {
        List<object> GetDragDatas();
    }
}
