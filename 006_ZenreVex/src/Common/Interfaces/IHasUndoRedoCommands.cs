using System.Windows.Input;

namespace ZenreVex.Common
{
    /// <summary> A scope offering undo and redo commands. </summary>
    public interface IHasUndoRedoCommands
    {
        ICommand UndoCommand { get; }

        ICommand RedoCommand { get; }
    }
}
