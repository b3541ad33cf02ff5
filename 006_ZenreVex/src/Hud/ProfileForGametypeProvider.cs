using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The profiles the game-type settings choose for a game type, read at each call so a saved
    /// change is seen; null when the game type has none.
    /// </summary>
    public class ProfileForGametypeProvider : IProfileForGametypeProvider
    {
        public HudProfile GetHudProfile(GameType gameType)
        {
            return ConfigGameTypes.I.GetHudProfileId(gameType).GetEntity<HudProfile>();
        }

        public PopupProfile GetPopupProfile(GameType gameType)
        {
            return ConfigGameTypes.I.GetPopupProfileId(gameType).GetEntity<PopupProfile>();
        }
    }
}
