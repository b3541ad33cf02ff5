using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits the list of all saved entities of one kind, as held by their repository.
    /// </summary>
    public class MultiEntityListViewModel<TModel, TViewModel> : ListViewModel<TModel, TViewModel>
        where TModel : MultiEntity
        where TViewModel : ViewModelBase<TModel>
    {
        public MultiEntityListViewModel(UndoRedoManager undoRedoManager)
            : base(Workflow.Get<Repository<TModel>>().ListObjectsThreadSafe, undoRedoManager)
        {
        }
    }
}
