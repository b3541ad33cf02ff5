/*
 * Routes undo and redo requests to the undo/redo managers found by walking up a parent chain from
 * a source object, and records model replacements so they can be reverted. SetModel snapshots the
 * old model before replacing it, and the undo and redo commands act on the nearest manager that
 * has pending operations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.ObjectCopier;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    public class UndoRedoHelper
    {
        public static void SetModel<T>(ViewModelBase<T> vm, T model, UndoRedoManager undoRedoManager,
            IObjectCopier iObjectCopier)
        {
            // The clone is taken before vm.SetModel so that the undo closure holds the previous
            // state, not the new model.
            var buf = iObjectCopier.Clone(vm.GetModel());
            undoRedoManager.Push(
                new UndoRedoOperation<object>(x => { SetModel(vm, buf, undoRedoManager, iObjectCopier); }), null, "");
            vm.SetModel(model);
        }

        #region forward commands
        
        public static void ExecuteUndo(object source)
        {
            var strategies = GetManagersFromTree(source).ToList();

            if (strategies.Count == 0 ||
                strategies.All(x => !x.HasUndoOperations))
            {
                return;
            }

            if (strategies.Count == 1 )
            {
                strategies[0].Undo();
                return;
            }

            // With managers [A (empty), B (has operations)], the command goes to B, the nearest
            // one with work.
            strategies.First(x => x.HasUndoOperations).Undo();
        }

        public static void ExecuteRedo(object source)
        {
            var strategies = GetManagersFromTree(source).ToList();

            if (strategies.Count == 0 ||
                strategies.All(x => !x.HasRedoOperations))
            {
                return;
            }

            if (strategies.Count == 1 )
            {
                strategies[0].Redo();
                return;
            }
            strategies.First(x => x.HasRedoOperations).Redo();
        }
        #endregion

        /// <summary>
        /// Returns current control subscribed handlers
        /// </summary>
        /// <param name="source">Object to start from</param>
        /// <returns>UndoRedoScopes found going up the tree, nearest first. Can return multiple scopes which are not inherited</returns>
        public static IEnumerable<UndoRedoManager> GetManagersFromTree(object source)
        {
            if (source is IUndoRedoScope)
            {
                yield return source.Cast<IUndoRedoScope>().UndoRedoManager;
            }

            // This yields only the ancestors' managers, since the source's own manager was yielded
            // above. The walk ends once a parent is not IHasParent, including null.
            object current = source as IHasParent;

            while (current is IHasParent)
            {
                current = current.Cast<IHasParent>().Parent;

                if (current is IUndoRedoScope)
                {
                    yield return current.Cast<IUndoRedoScope>().UndoRedoManager;
                }
            }
        }
    }
}
