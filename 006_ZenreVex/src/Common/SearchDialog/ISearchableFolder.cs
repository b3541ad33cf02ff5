using System.Collections.Generic;

namespace ZenreVex.Common.SearchDialog
{
    /// <summary>
    /// A folder of searchable items; the search marks the folders below which something was found.
    /// </summary>
    public interface ISearchableFolder
    {
        bool HasSearchHitedItems { get; set; }

        IEnumerable<ISearchableFolder> GetChildSearhableFolders();

        IEnumerable<ISearchableItem> GetChildSearchableItems();
    }
}
