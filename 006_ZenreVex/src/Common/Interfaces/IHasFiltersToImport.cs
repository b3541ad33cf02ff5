using System.Collections.Generic;

namespace ZenreVex.Common
{
    /// <summary>
    /// Names the ids of the filters it needs, skipping those already in importedItemdsIds.
    /// </summary>
    public interface IHasFiltersToImport
    {
        IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemdsIds);
    }
}
