/*
 * Lists game type options for editing. Each model is wrapped in a GameTypeOptionViewModel that is
 * linked back to this list. New items come from ConfigGameTypes.I.NewGameTypeOptionUniqueId, and
 * the optional undo/redo manager, null by default, is passed to the base.
 */
#region

using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Model;

#endregion

namespace ZenreVex.Config
{
    public class GameTypesListViewModel : ListViewModel<GameTypeOption, GameTypeOptionViewModel>
    {
        public GameTypesListViewModel(List<GameTypeOption> model, Common.UndoRedo.Zenmenia.UndoRedoManager undoRedoManager = null)
            : base(model, undoRedoManager)
        {
        }

        public override GameTypeOptionViewModel CreateViewModelInstance(GameTypeOption model)
        {
            return new GameTypeOptionViewModel(model, true, this);
        }

        public override GameTypeOption CreateNewItemModel()
        {
            return ConfigGameTypes.I.NewGameTypeOptionUniqueId();
        }
    }
}
