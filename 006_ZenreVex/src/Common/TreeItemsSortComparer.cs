using System;
using System.Collections.Generic;
using ZenreVex.Common.SearchDialog;

namespace ZenreVex.Common
{
    /// <summary>
    /// Orders tree items by name (a folder's name, an entity's name), ignoring case.
    /// </summary>
    public class TreeItemsSortComparer : IComparer<ITreeItem>
    {
        public int Compare(ITreeItem x, ITreeItem y)
        {
            return string.Compare(GetName(x), GetName(y), StringComparison.CurrentCultureIgnoreCase);
        }

        private static string GetName(ITreeItem item)
        {
            return item is FolderTreeItem folder ? folder.FolderName : ((ISearchableItem)item).SearchableText;
        }
    }
}
