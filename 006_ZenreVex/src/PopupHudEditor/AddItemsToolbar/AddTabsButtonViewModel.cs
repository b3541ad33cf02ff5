using Common;

namespace ZenreVex.PopupHudEditor.AddItemsToolbar
{
    /// <summary>
    /// The button of the editor's add-items toolbar that adds a tabs to the stat page.
    /// </summary>
    public class AddTabsButtonViewModel : ObservableObject
    {
    }
}
