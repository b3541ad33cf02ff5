/*
 * Lists FilterGroup entries wrapped as FilterGroupViewModel items; all behaviour is inherited,
 * with the undo/redo manager handed straight to the base.
 */
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Config;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    public class AvailableFilterGroupsViewModel : MultiEntityListViewModel<FilterGroup, FilterGroupViewModel>
    {
        public AvailableFilterGroupsViewModel(UndoRedoManager undoRedoManager) : base(undoRedoManager)
        {

        }
    }
}
