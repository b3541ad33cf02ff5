/*
 * Builds the editor view model for a stat page item from the type of its content. Stats tables and
 * preflop diagram options get their own page item and content view models. Any other content gets
 * the generic page item view model, with its content view model from EditorFactory.
 */
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using Common;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    public static class StatPageItemViewModelFactory
    {
        public static StatPageItemViewModel GetViewModel(this StatPageItem statPageItem, UndoRedoManager undoRedoManager, object parent)
        {
            // The type checks run in order, and the first one that matches decides the wrapper.
            if (statPageItem.Content is StatsTable)
            {
                var statsTable = statPageItem.Content.Cast<StatsTable>();

                return new StatsTablePageItemViewModel(statPageItem, new StatsTableViewModel(statsTable, undoRedoManager), undoRedoManager, parent);
            }
            else if (statPageItem.Content is PreflopDiagramOptions)
            {
                return new PreflopDiagramPageItemViewModel(statPageItem,
                        new PreflopDiagramViewModel(statPageItem.Content.Cast<PreflopDiagramOptions>(), undoRedoManager: undoRedoManager),
                        undoRedoManager,
                        parent);
            }

            // Fallback for every other content type; the parent is passed to EditorFactory as well
            // as to the item view model.
            return new StatPageItemViewModel(statPageItem,
                EditorFactory.GetViewModel(statPageItem.Content, undoRedoManager, parent),
                undoRedoManager,
                parent);
        }
    }
}
