using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
    /// <summary>
    /// A folder or an entity in a folder tree.
    /// </summary>
    public interface ITreeItem
    {
        FolderTreeItem ParentFolder { get; set; }

        bool IsSelected { get; set; }

        void Select(bool toSelect = true);

        void OnDeleted();

        ITreeItem Clone(UndoRedoManager undoRedoManager, FolderTreeItem parentFolder, ITreeObserver observer);
    }
}
