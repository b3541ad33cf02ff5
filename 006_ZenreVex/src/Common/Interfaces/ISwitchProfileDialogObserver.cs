using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Told when the user switches the profile or the game type in the switch dialog.
    /// </summary>
    public interface ISwitchProfileDialogObserver
    {
        void OnProfileSwitched(GameTypeOption gameType, int profileId);

        void OnGameTypeSwitched(GameTypeOption gameType, int profileId);
    }
}
