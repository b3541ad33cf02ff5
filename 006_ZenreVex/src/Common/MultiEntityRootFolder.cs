using System;
using System.IO;
using System.Linq;
using Common;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
    /// <summary>
    /// The root of a folder tree of entities of type T. While an entity is being created from a
    /// tree, IsExecutingCreateEntity is set and CreatingEntityTargetFolderPath names the folder it
    /// goes to.
    /// </summary>
    public class MultiEntityRootFolder<T> : RootFolder where T : MultiEntity
    {
        public static bool IsExecutingCreateEntity;

        public static string CreatingEntityTargetFolderPath;

        /// <summary>
        /// The tree of the repository's entities in the type's folder (PathsProvider): a folder for
        /// each directory below it, each entity in the folder of its PathDirectory (the root when it
        /// has none or lies elsewhere). Changes made in the tree are told to the observer.
        /// </summary>
        public MultiEntityRootFolder(Repository<T> repository, ITreeObserver observer) : base(null, new UndoRedoManager(), observer)
        {
            IsExpanded = true;
            SearchBox = new SearchBoxViewModel(new SearchController(this, new SearchHitPolicyWordByWord(), this, int.MaxValue));
            InitCommands();
            if (Directory.Exists(GetFullPath()))
                Directory.GetDirectories(GetFullPath(), "*", SearchOption.AllDirectories).ForEach(x => GetFolder(x));
            foreach (T entity in repository.ListObjectsThreadSafe)
            {
                FolderTreeItem folder = GetFolder(entity.PathDirectory);
                folder.AddItem(new MultiEntityTreeItem<T>(entity, folder, UndoRedoManager), false);
            }
        }

        /// <summary>
        /// Whether the tree's entities open in their own editor window.
        /// </summary>
        public bool EditEntityInSeparateEditor { get; set; }

        /// <summary> Raised when the window holding the tree closes. </summary>
        public event Action<MultiEntityRootFolder<T>> Closed;

        /// <summary> Raised when an item of the tree has been cloned, with the clone's item. </summary>
        public event Action<MultiEntityTreeItem<T>> MultiEntityItemCloned;

        public override string GetFullPath()
        {
            return PathsProvider.GetAbsoluteDir<T>();
        }

        /// <summary> The folder of the directory, made with the folders above it when missing. </summary>
        private FolderTreeItem GetFolder(string directory)
        {
            if (directory == null || !directory.StartsWith(GetFullPath() + @"\", StringComparison.OrdinalIgnoreCase))
                return this;

            FolderTreeItem folder = FindFolder(directory);
            if (folder != null)
                return folder;

            int nameStart = directory.LastIndexOf('\\');
            FolderTreeItem parent = GetFolder(directory.Substring(0, nameStart));
            folder = new FolderTreeItem(directory.Substring(nameStart + 1), parent, UndoRedoManager, Observer);
            parent.AddItem(folder, false);
            return folder;
        }

        public override void OnParentWindowClosing()
        {
            Closed?.Invoke(this);
        }

        /// <summary> The tree's item of the entity, null when the tree has none. </summary>
        public MultiEntityTreeItem<T> GetTreeItem(T entity)
        {
            return GetAllChildren().OfType<MultiEntityTreeItem<T>>().FirstOrDefault(x => x.Entity == entity);
        }

        public void OnMultiEntityItemCloned(MultiEntityTreeItem<T> item)
        {
            MultiEntityItemCloned?.Invoke(item);
        }
    }
}
