namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// A view model that keeps its own undo and redo history.
    /// </summary>
    public interface IUndoRedoScope
    {
        UndoRedoManager UndoRedoManager { get; }
    }
}
