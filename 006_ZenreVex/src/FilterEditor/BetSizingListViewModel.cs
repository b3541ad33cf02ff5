using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The bet sizing options of a filter as an editable list; adding and removing are undoable.
    /// </summary>
    public class BetSizingListViewModel : ListViewModel<BetSizingOption, BetSizingOptionViewModel>
    {
        public BetSizingListViewModel(List<BetSizingOption> model, UndoRedoManager undoRedoManager)
            : base(model, undoRedoManager, CreateItem)
        {
        }

        private static BetSizingOptionViewModel CreateItem(BetSizingOption option)
        {
            var item = new BetSizingOptionViewModel { Model = option };
            item.SetModel(option);
            return item;
        }
    }
}
