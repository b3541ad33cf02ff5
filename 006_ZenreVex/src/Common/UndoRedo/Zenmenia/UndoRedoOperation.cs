using System;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// An operation that reverses a change, run on the object it was pushed with.
    /// </summary>
    public class UndoRedoOperation<T>
    {
        private readonly Action<T> action;

        public UndoRedoOperation(Action<T> action)
        {
            this.action = action;
        }

        public void Execute(T target)
        {
            action(target);
        }
    }
}
