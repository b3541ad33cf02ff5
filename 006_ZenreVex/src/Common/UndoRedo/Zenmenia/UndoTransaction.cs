using System;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// Groups the operations pushed between its start and its end into one undo step. Made with a
    /// manager it starts at once and ends when disposed; made with a name only, it is passed to
    /// UndoRedoManager.StartTransaction and EndTransaction.
    /// </summary>
    public class UndoTransaction : IDisposable
    {
        private readonly UndoRedoManager manager;

        public UndoTransaction(string name)
        {
        }

        public UndoTransaction(UndoRedoManager manager, string name = "")
        {
            this.manager = manager;
            manager?.StartTransaction(this);
        }

        public void Dispose()
        {
            manager?.EndTransaction(this);
        }
    }
}
