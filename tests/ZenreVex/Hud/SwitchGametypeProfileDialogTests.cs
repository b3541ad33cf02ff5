/*
 * Checks that the switch dialog's view model reports choices to its observer. Picking a profile
 * keeps the current game type. Picking a game type sends that game type with the profile id it
 * holds for the view model's profile kind, HUD or popup. Observer records each call as one string,
 * so a single assert checks order, kind and values together.
 */
using System.Collections.Generic;
using System.IO;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace CalsaLia.Tests.ZenreVex.Hud
{
    public class SwitchGametypeProfileDialogTests
    {
        private class Observer : ISwitchProfileDialogObserver
        {
            public readonly List<string> Calls = new List<string>();

            public void OnProfileSwitched(GameTypeOption gameType, int profileId) => Calls.Add("profile " + gameType.Name + " " + profileId);

            public void OnGameTypeSwitched(GameTypeOption gameType, int profileId) => Calls.Add("game type " + gameType.Name + " " + profileId);
        }

        // The HUD menu's switch: a profile chosen goes to the table's game type; a game type chosen
        // brings its own HUD profile (its popup profile in a popup's switch).
        [Fact]
        public void AChosenProfileOrGameTypeIsToldToTheObserver()
        {
            string dir = Path.GetTempPath();
            // Both profile repositories are registered in Workflow before the view models are
            // created, with the temp folder as their directory.
            Workflow.RegisterInstance(new Repository<HudProfile>(new SaveLoadObjectProto(), dir, ".hudprofile", dir));
            Workflow.RegisterInstance(new Repository<PopupProfile>(new SaveLoadObjectProto(), dir, ".popupprofile", dir));
            var table = new GameTypeOption { Name = "NL 6-max", HudProfileId = 11, PopupProfileId = 21 };
            var headsUp = new GameTypeOption { Name = "NL HU", HudProfileId = 12, PopupProfileId = 22 };
            var observer = new Observer();
            // The arguments are the table's game type, its current profile id and the observer.
            var hudSwitch = new SwitchGametypeProfileDialogViewModel<HudProfile>(table, 11, observer);
            var popupSwitch = new SwitchGametypeProfileDialogViewModel<PopupProfile>(table, 21, observer);

            hudSwitch.SwitchProfileCommand.Execute(new HudProfile { Id = 13 });
            hudSwitch.SwitchGameTypeCommand.Execute(headsUp);
            popupSwitch.SwitchGameTypeCommand.Execute(headsUp);

            // Profile 13 goes with NL 6-max. NL HU brings 12 to the HUD switch and 22 to the popup
            // switch, taken from its HudProfileId and PopupProfileId.
            Assert.Equal(new[] { "profile NL 6-max 13", "game type NL HU 12", "game type NL HU 22" }, observer.Calls);
        }
    }
}
