using System;
using System.Linq;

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
        /// Whether the tree's entities open in their own editor window.
        /// </summary>
        public bool EditEntityInSeparateEditor { get; set; }

        /// <summary> Raised when the window holding the tree closes. </summary>
        public event Action<MultiEntityRootFolder<T>> Closed;

        /// <summary> Raised when an item of the tree has been cloned, with the clone's item. </summary>
        public event Action<MultiEntityTreeItem<T>> MultiEntityItemCloned;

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
