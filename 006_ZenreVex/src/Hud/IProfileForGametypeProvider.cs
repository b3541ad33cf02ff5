using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The HUD profile and the main popup profile chosen for a game type; null when none is.
    /// </summary>
    public interface IProfileForGametypeProvider
    {
        HudProfile GetHudProfile(GameType gameType);

        PopupProfile GetPopupProfile(GameType gameType);
    }
}
