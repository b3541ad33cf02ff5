namespace ZenreVex.Common
{
    /// <summary>
    /// Told of the changes made in a folder tree, to mirror them elsewhere (other trees, folders on
    /// disk).
    /// </summary>
    public interface ITreeObserver
    {
        void OnItemMoved(ITreeItem treeItem, FolderTreeItem origin, FolderTreeItem destination);

        void OnFolderDeleted(FolderTreeItem folder);

        void OnFolderCreated(FolderTreeItem folder);

        void OnFolderRenamed(FolderTreeItem folder, string previousFolderName);
    }
}
