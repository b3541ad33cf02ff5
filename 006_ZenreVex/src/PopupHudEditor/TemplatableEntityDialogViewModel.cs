using Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The editor's dialog that offers a custom value or a saved template of TModel (font,
    /// background, border); the choice goes to an ITemplatedEntityDialogObserver.
    /// </summary>
    public class TemplatableEntityDialogViewModel<TModel, TViewModel> : ObservableObject
        where TViewModel : ViewModelBase<TModel>
    {
    }
}
