using System;
using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The filter groups chosen for one list (postflop, board, or one street).
    /// </summary>
    public class SelectedFilterGroupsViewModel : ListViewModel<FilterGroup, FilterGroupViewModel>
    {
        public SelectedFilterGroupsViewModel(List<FilterGroup> model, UndoRedoManager undoRedoManager,
            Func<FilterGroup, FilterGroupViewModel> createViewModel)
            : base(model, undoRedoManager, createViewModel)
        {
        }
    }
}
