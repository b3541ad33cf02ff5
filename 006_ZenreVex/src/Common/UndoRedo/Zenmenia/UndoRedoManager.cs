using System;
using System.Collections.Generic;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// Undo and redo by inverse operations: each change pushes the operation that reverses it.
    /// Pushes made while a step is being undone form the matching redo step, and pushes made while
    /// redoing form a new undo step; any other push clears the redo history. Pushes inside a
    /// transaction (nested ones included) make up one step.
    /// </summary>
    public class UndoRedoManager
    {
        private readonly Stack<List<Action>> undoSteps = new Stack<List<Action>>();
        private readonly Stack<List<Action>> redoSteps = new Stack<List<Action>>();

        private bool isUndoing;
        private bool isRedoing;

        private int transactionDepth;
        private List<Action> transactionStep;

        public bool HasUndoOperations => undoSteps.Count > 0;

        public bool HasRedoOperations => redoSteps.Count > 0;

        public void Push<T>(UndoRedoOperation<T> operation, T target, string name = "")
        {
            Action action = () => operation.Execute(target);

            if (transactionDepth > 0)
            {
                transactionStep.Add(action);
                return;
            }

            AddStep(new List<Action> { action });
        }

        public void Push<T>(Action<T> operation, T target, string name = "")
        {
            Push(new UndoRedoOperation<T>(operation), target, name);
        }

        public void StartTransaction(UndoTransaction transaction)
        {
            if (transactionDepth++ == 0)
            {
                transactionStep = new List<Action>();
            }
        }

        public void EndTransaction(UndoTransaction transaction)
        {
            if (transactionDepth == 0 || --transactionDepth > 0)
            {
                return;
            }

            List<Action> step = transactionStep;
            transactionStep = null;

            if (step.Count > 0)
            {
                AddStep(step);
            }
        }

        public void Undo()
        {
            Replay(undoSteps.Pop(), true);
        }

        public void Redo()
        {
            Replay(redoSteps.Pop(), false);
        }

        private void AddStep(List<Action> step)
        {
            if (isUndoing)
            {
                redoSteps.Push(step);
                return;
            }

            if (!isRedoing)
            {
                redoSteps.Clear();
            }

            undoSteps.Push(step);
        }

        /// <summary>
        /// Runs the step's operations last pushed first, as one transaction, so the inverse
        /// operations they push become a single step on the other stack.
        /// </summary>
        private void Replay(List<Action> step, bool undo)
        {
            isUndoing = undo;
            isRedoing = !undo;
            var transaction = new UndoTransaction(this);
            try
            {
                for (int i = step.Count - 1; i >= 0; i--)
                {
                    step[i]();
                }
            }
            finally
            {
                transaction.Dispose();
                isUndoing = false;
                isRedoing = false;
            }
        }
    }
}
