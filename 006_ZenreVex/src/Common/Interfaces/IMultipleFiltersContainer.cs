using System.Collections.Generic;

namespace ZenreVex.Common
{
    /// <summary>
    /// Holds several filters and names their ids.
    /// </summary>
    public interface IMultipleFiltersContainer
    {
        IEnumerable<int> GetFilterIds();
    }
}
