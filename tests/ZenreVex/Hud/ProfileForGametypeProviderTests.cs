using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Hud
{
    public class ProfileForGametypeProviderTests
    {
        // The HUD builds a table's panels from the profiles the game-type settings (their
        // defaults when nothing is saved, plus the user's own) choose for the hand's game type; a
        // game type without settings gets none.
        [Fact]
        public void TheGameTypeSettingsChooseTheHudAndPopupProfiles()
        {
            var hudProfiles = new Repository<HudProfile>(new SaveLoadObjectJson(), System.IO.Path.GetTempPath(), ".hud", System.IO.Path.GetTempPath());
            hudProfiles.AddObject(new HudProfile { Id = 7101, Name = "stars" });
            Workflow.RegisterInstance(hudProfiles);
            var popupProfiles = new Repository<PopupProfile>(new SaveLoadObjectJson(), System.IO.Path.GetTempPath(), ".popup", System.IO.Path.GetTempPath());
            popupProfiles.AddObject(new PopupProfile { Id = 7102, Name = "stars popup" });
            Workflow.RegisterInstance(popupProfiles);
            var stars = new GameType { Room = Rooms.PokerStars };
            ConfigGameTypes.I.GameTypes.Add(new GameTypeOption { Id = 7100, GameType = stars, HudProfileId = 7101, PopupProfileId = 7102 });
            var provider = new ProfileForGametypeProvider();

            Assert.Equal("stars", provider.GetHudProfile(new GameType { Room = Rooms.PokerStars }).Name);
            Assert.Equal("stars popup", provider.GetPopupProfile(stars).Name);
            Assert.Null(provider.GetHudProfile(new GameType { Room = Rooms.Winamax }));
        }
    }
}
