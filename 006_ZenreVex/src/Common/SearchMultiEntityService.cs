using Common;
using ZenreVex.PopupHudEditor;

namespace ZenreVex.Common
{
    /// <summary>
    /// Searches the entities of one kind that the editor shows (not those hidden in it) by name,
    /// in the search dialog window.
    /// </summary>
    public class SearchMultiEntityService<T> : ISearchEntityService<T> where T : MultiEntity
    {
        public T ShowSearchDialog()
        {
            var viewModel = new SearchMultiEntityDialogViewModel<T>(Workflow.Get<Repository<T>>().ListShownInEditors, typeof(T).Name);
            var window = new SearchMultiEntityDialogWindow { DataContext = viewModel }.SetOpenInCenterMouse().ToMoveWindowByLeftMouse();
            // The list view closes the window itself on Enter, Escape and double-click, marking
            // the result on it; OK and Cancel of the view model do the same.
            viewModel.DialogSuccess += () => { DialogService.SetDialogResult(window, true); window.Close(); };
            viewModel.DialogCanceled += () => { DialogService.SetDialogResult(window, false); window.Close(); };
            window.ShowDialog();
            return DialogService.GetDialogResult(window) == true ? viewModel.DialogResult : null;
        }
    }
}
