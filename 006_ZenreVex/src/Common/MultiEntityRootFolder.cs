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
    }
}
