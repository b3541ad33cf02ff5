namespace ZenreVex.Common
{
    /// <summary>
    /// Opens the editor of one kind of multi-entity: as a window of its own, or as a dialog that
    /// returns the edited entity (null when cancelled).
    /// </summary>
    public interface IMultiEntityEditorService<T> where T : MultiEntity
    {
        void ShowEditor(T entity);

        T ShowEditorDialog(T entity);
    }
}
