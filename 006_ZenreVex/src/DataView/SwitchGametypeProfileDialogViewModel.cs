using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The dialog that switches the game-type profile (popup or HUD profile) of a view; its owners
    /// only hold it.
    /// </summary>
    public class SwitchGametypeProfileDialogViewModel<TProfile> : ObservableObject
    {
    }
}
