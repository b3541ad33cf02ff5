namespace ZenreVex.Common
{
    public static partial class TreeHelper
    {
        /// <summary>
        /// The root of the folder tree the item is in (the item itself when it is the root).
        /// </summary>
        public static RootFolder GetRootFolder(ITreeItem item)
        {
            ITreeItem current = item;
            while (current.ParentFolder != null)
            {
                current = current.ParentFolder;
            }

            return (RootFolder)current;
        }

        /// <summary>
        /// Where the item is on disk: a folder's full path, an entity's file path.
        /// </summary>
        public static string GetAbsolutePath(ITreeItem item)
        {
            return item is FolderTreeItem folder ? folder.GetFullPath() : item.ToString();
        }
    }
}
