using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Hud
{
    public class DynamicHandHudTests
    {
        private const string F = "\u001F", R = "\u001E", S = "\u001D";

        // The messages are parsed, held back until their hand starts and put in sequences as the
        // main window does; each sequence goes to the table's hand builder as TableHudManager
        // hands it on. The last hand of them is what the HUD gets.
        private static Hand Receive(HandFromMessageManager manager, SideSoftware sideSoftware, params string[] messages)
        {
            Hand hand = null;
            foreach (var message in messages)
            {
                var data = DynamicMessageParser.Parse(message, sideSoftware);
                if (EarlyActionsManager.OnMessageReceived(data, out List<IDynamicMessageData> early))
                    hand = manager.GetHand(new DynamicMessagesSequence(data, early, sideSoftware));
            }
            return hand;
        }

        // What TableHudManager.GetHandFromMessageProvider makes for the table (the manager's own
        // fields name WPF types, which Mono can't load).
        private static HandFromMessageManager ManagerFor(Rooms room, SideSoftware sideSoftware)
        {
            return new HandFromMessageManager(room, sideSoftware, HeronameProviderFactory.GetHeronameProvider(room),
                TableTitleDataHelperFactory.GeTableTitleDataHelper(room), VerifyTableTitleFactory.GetVerifyTableTitle(room));
        }

        // A hand of an iPoker table as its helper program sends it: the start with seats and
        // positions, the preflop actions (open raise, call, 3-bet, call of it, fold) and the flop.
        // Processed, it has its players, blinds, streets and board, and the HUD's data reads each
        // player's line and effective stack from it.
        [Fact]
        public void AHandsMessagesGiveAProcessedHandAndItsPlayersHudData()
        {
            ConfigHeronames.I.SetHeroname(Rooms.IPoker, "Hero");
            var hudProfiles = new Repository<HudProfile>(new SaveLoadObjectJson(), Path.GetTempPath(), ".hud", Path.GetTempPath());
            hudProfiles.AddObject(new HudProfile { Id = 7201, Name = "ipoker" });
            Workflow.RegisterInstance(hudProfiles);
            Workflow.RegisterInstance(new Repository<PopupProfile>(new SaveLoadObjectJson(), Path.GetTempPath(), ".popup", Path.GetTempPath()));
            ConfigGameTypes.I.GameTypes.Add(new GameTypeOption { Id = 7200, GameType = new GameType { Room = Rooms.IPoker, PlayersInHandRange = new Range(3, 10) }, HudProfileId = 7201 });
            HudDataHelper.ProfileForGametypeProvider = new ProfileForGametypeProvider();

            var hand = Receive(ManagerFor(Rooms.IPoker, SideSoftware.IPokerTools), SideSoftware.IPokerTools,
                "StartHand" + F + "72001" + F + "4242" + F + "0.05" + F + "0.10" + F + "0" + F + "6" + F +
                "0" + S + "Hero" + S + "10" + S + "2" + S + "1" + R +
                "1" + S + "Small" + S + "12" + S + "1" + S + "1" + R +
                "2" + S + "Big" + S + "8" + S + "0" + S + "1" + R +
                "3" + S + "Opener" + S + "10" + S + "3" + S + "1" + R +
                "4" + S + "EmptySeat",
                "Action" + F + "72001" + F + "Opener" + F + "4" + F + "0.30",
                "Action" + F + "72001" + F + "Hero" + F + "2" + F + "0.30",
                "Action" + F + "72001" + F + "Small" + F + "1" + F + "",
                "Action" + F + "72001" + F + "Big" + F + "4" + F + "1.20",
                "Action" + F + "72001" + F + "Opener" + F + "2" + F + "0.90",
                "Action" + F + "72001" + F + "Hero" + F + "1" + F + "",
                "Deal" + F + "72001" + F + "1" + F + "Ah" + F + "Kd" + F + "10c");

            hand.Process(new RegHelper_EveryoneFish());

            Assert.Equal((long)4242, (long)hand.TableHwnd);
            Assert.True(hand.IsDynamic && hand.HasHero);
            Assert.Equal(new[] { "Hero", "Small", "Big", "Opener" }, hand.Players.Select(x => x.Nickname));
            Assert.Equal(new[] { Streets.Preflop, Streets.Flop }, hand.StreetDatas.Select(x => x.Street).ToArray());
            Assert.Equal("AhKdTc", hand.Board);
            Assert.Equal(2, hand.PlayersLeftCount);
            Assert.Equal(Positions.BB, hand.PlayerOnBB.Position);
            Assert.Equal(0.1, hand.PlayerOnBB.PostedBigBlindAmount, 6);

            var hudData = HudDataHelper.GetHudDataOnActionInHand(hand, HandSources.Dynamic, hand.HeroPlayer, LogSessions.Hud, new List<string>());

            Assert.Equal("ipoker", hudData.HudProfile.Name);
            var data = hudData.PlayerDynamicDisplayDatas.ToDictionary(x => x.Player.Nickname);
            Assert.True(data["Opener"].OpenRaisedPreflop && data["Opener"].Called3betPreflop && data["Opener"].IsHeadsUpOnFlop);
            Assert.True(data["Hero"].CalledOpenRaisePreflop && data["Hero"].IsFolded && data["Opener"].IsHeroFolded);
            Assert.True(data["Big"].Did3betPreflop && !data["Big"].OpenRaisedPreflop);
            Assert.Equal(Streets.Flop, data["Big"].CurrentStreet);
            // The opener's 10 against the biggest stack still in (12): 100 big blinds; the big
            // blind's 8 once the small blind has folded: 80.
            Assert.Equal(100, data["Opener"].EffStackOnFirstActionInBB);
            Assert.Equal(80, data["Big"].EffStackOnFirstActionInBB);
        }
        private static string Start(long gameNumber)
        {
            return "StartHand" + F + gameNumber + F + "4343" + F + "0.05" + F + "0.10" + F + "0" + F + "6" + F +
                "0" + S + "Small" + S + "10" + S + "1" + S + "1" + R + "1" + S + "Big" + S + "10" + S + "0" + S + "1" + R +
                "2" + S + "Button" + S + "10" + S + "2" + S + "1";
        }

        // A builder makes no hand of the messages of a hand whose start it did not get, nor of the
        // last hand's messages once the next has started; a new hand has none of the last one's
        // actions, and a street dealt twice is opened once.
        [Fact]
        public void OnlyTheMessagesOfTheHandStartedLastMakeAHand()
        {
            var sw = SideSoftware.IPokerTools;
            var table = ManagerFor(Rooms.IPoker, sw);
            Assert.NotNull(Receive(table, sw, Start(72002), "Action" + F + "72002" + F + "Button" + F + "4" + F + "0.30"));
            Assert.Null(Receive(ManagerFor(Rooms.IPoker, sw), sw, "Action" + F + "72002" + F + "Small" + F + "1" + F + ""));

            var next = Receive(table, sw, Start(72003));
            Assert.True(next.IsStartupDynamicHand);
            Assert.Null(Receive(table, sw, "Action" + F + "72002" + F + "Big" + F + "2" + F + "0.20"));

            var hand = Receive(table, sw,
                "Action" + F + "72003" + F + "Button" + F + "2" + F + "0.10",
                "Action" + F + "72003" + F + "Small" + F + "2" + F + "0.05",
                "Action" + F + "72003" + F + "Big" + F + "8" + F + "",
                "Deal" + F + "72003" + F + "1" + F + "2c3c4c",
                "Deal" + F + "72003" + F + "1" + F + "2c3c4c",
                "Deal" + F + "72003" + F + "2" + F + "5d");
            hand.Process(new RegHelper_EveryoneFish());

            Assert.False(hand.IsStartupDynamicHand);
            Assert.Equal(new[] { "Button", "Small", "Big" }, hand.GetAllActions().Select(x => x.Nickname));
            Assert.Equal(new[] { Streets.Preflop, Streets.Flop, Streets.Turn }, hand.StreetDatas.Select(x => x.Street).ToArray());
            Assert.Equal("2c3c4c5d", hand.Board);
            Assert.Equal(Streets.Turn, hand.LastStreet);
        }
    }
}
