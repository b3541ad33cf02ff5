/*
 * Tests the reports window's player picker through ReportsWindowViewModel. The constructor
 * replaces the alias repository, the statistics cache, the players repository and the report
 * filter repository with test instances and clears the last chosen player and alias. Dispose puts
 * the registered instances and the saved selections back and saves them. The tests choose players
 * or an alias and check what is saved in ConfigReports and ConfigPlayerDialog, whether a refresh
 * is requested, and what a reopened window shows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.DataView.Reports;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.DataView
{
    // The reports window's player picker: a player or alias chosen in it is what the reports show,
    // and the window opens again on it.
    public class PlayerPickerTests : IDisposable
    {
        // The statistics PsdCache gives a player with none stored, in place of the database.
        internal class Statistics : PsdCache
        {
            public override PlayerStatisticsData GetPsd(NicknameRoom player) => new PlayerStatisticsData { Player = player };
        }

        private readonly string dir = Path.Combine(Path.GetTempPath(), "picker-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The instances registered before the test, in the order Dispose restores them.
        /// </summary>
        private readonly object[] registered = { ObjectRepository.Get<Repository<PlayerAlias>>(), ObjectRepository.Get<PsdCache>(), ObjectRepository.Get<PlayersRepository>(), ObjectRepository.Get<ReportFilterFileInfoRepository>() };
        /// <summary>
        /// Copies of the saved recent players, recent aliases and last choices, which Dispose
        /// writes back.
        /// </summary>
        private readonly List<NicknameRoom> recent = ConfigPlayerDialog.I.LastSelectedPlayers.ToList();
        private readonly List<int> recentAliases = ConfigPlayerDialog.I.LastSelectedAliasIds.ToList();
        private readonly NicknameRoom? lastPlayer = ConfigReports.I.LastSelectedPlayer;
        private readonly int lastAlias = ConfigReports.I.LastSelectedAliasId;
        private readonly NicknameRoom hero = "hero".ToNicknameRoom(Rooms.PokerStars);
        private readonly NicknameRoom villain = "villain".ToNicknameRoom(Rooms.PokerStars);
        private readonly PlayersRepository players = new PlayersRepository();
        private readonly Repository<PlayerAlias> aliases;

        public PlayerPickerTests()
        {
            MainCurrencySettings.SaveDollar();
            aliases = new Repository<PlayerAlias>(new SaveLoadObjectJson(), dir, ".alias", Path.Combine(dir, "bin"));
            Workflow.RegisterInstance(aliases);
            Workflow.RegisterInstance<PsdCache>(new Statistics());
            Workflow.RegisterInstance(players);
            Workflow.RegisterInstance(new ReportFilterFileInfoRepository(new ReportFilterSaveLoad()));
            // Clears the last choice, so every new window starts with nobody chosen.
            ConfigReports.I.LastSelectedPlayer = null;
            ConfigReports.I.LastSelectedAliasId = 0;
        }

        public void Dispose()
        {
            Workflow.RegisterInstance((Repository<PlayerAlias>)registered[0]);
            Workflow.RegisterInstance((PsdCache)registered[1]);
            Workflow.RegisterInstance((PlayersRepository)registered[2]);
            Workflow.RegisterInstance((ReportFilterFileInfoRepository)registered[3]);
            ConfigPlayerDialog.I.LastSelectedPlayers = recent;
            ConfigPlayerDialog.I.LastSelectedAliasIds = recentAliases;
            // Saves the config, so the file on disk matches the restored selections again.
            ConfigPlayerDialog.I.Save();
            ConfigReports.I.LastSelectedPlayer = lastPlayer;
            ConfigReports.I.LastSelectedAliasId = lastAlias;
            ConfigReports.I.Save();
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        [Fact]
        public void APlayerChosenInThePickerIsSavedAndTheOneBeforeIsAmongTheRecentPlayers()
        {
            // Publishes a hand with hero before the window exists.
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Publish(new Hand { Room = Rooms.PokerStars, Currency = Currencies.Dollar, DatePlayed = DateTime.Now, Players = new List<PlayerInHand> { new PlayerInHand { Nickname = "hero" } } });
            var window = new ReportsWindowViewModel();

            window.PlayerDialog.SelectPlayerCommand.Execute(hero);
            window.PlayerDialog.SelectPlayerCommand.Execute(villain);

            Assert.Equal(villain, ConfigReports.I.LastSelectedPlayer);
            // After choosing hero and then villain, the recent list holds the earlier choice,
            // hero, but not villain, who is now chosen.
            Assert.Equal(new[] { hero }, window.PlayerDialog.LastSelectedPlayers);
        }

        // A hand of the chosen player asks for a refresh; with nobody chosen, a hand is no error
        // (the import hands it on to the next listeners).
        [Fact]
        public void AnImportedHandOfTheChosenPlayerAsksTheReportsForARefresh()
        {
            var hand = new Hand { Room = Rooms.PokerStars, Currency = Currencies.Dollar, DatePlayed = DateTime.Now, Players = new List<PlayerInHand> { new PlayerInHand { Nickname = "hero" } } };
            var window = new ReportsWindowViewModel();

            Workflow.EventAggregator.GetEvent<HandAutoImported>().Publish(hand);
            // With nobody chosen, the imported hand does not set IsRefreshRequired.
            Assert.False(window.IsRefreshRequired);
            window.PlayerDialog.SelectPlayerCommand.Execute(hero);
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Publish(hand);

            Assert.True(window.IsRefreshRequired);
        }

        [Fact]
        public void TheReportsWindowOpensOnThePlayerLastChosenInItAndShowsHisReports()
        {
            // The choice made in this window is saved in ConfigReports, and that is where the next
            // window reads it from.
            new ReportsWindowViewModel().PlayerDialog.SelectPlayerCommand.Execute(hero);

            var reopened = new ReportsWindowViewModel();

            Assert.Equal(hero, reopened.PlayerDialog.SelectedObject);
            // The report's statistics are filled in asynchronously, so the test waits up to five
            // seconds for them.
            Assert.True(SpinWait.SpinUntil(() => reopened.SelectedReport.Psd != null, 5000));
            Assert.Equal(hero, reopened.SelectedReport.Psd.Player);
        }

        [Fact]
        public void AnAliasListedInThePickerIsChosenByAClickAndTheWindowOpensOnIt()
        {
            var alias = new PlayerAlias { Id = 5, Name = "both" };
            alias.Players.AddRange(new[] { hero, villain });
            aliases.AddObject(alias);
            var window = new ReportsWindowViewModel();

            // The alias added above is the only one listed, and executing the command chooses it.
            window.PlayerDialog.SelectAliasCommand.Execute(Assert.Single(window.PlayerDialog.Aliases));

            Assert.Equal(5, ConfigReports.I.LastSelectedAliasId);
            Assert.True(SpinWait.SpinUntil(() => window.SelectedReport.Psd != null, 5000));
            Assert.Equal(new[] { hero, villain }, window.SelectedReport.Psd.AliasPlayers);
            // A new window opens on the saved alias, so its picker returns both of the alias's
            // players.
            Assert.Equal(new[] { hero, villain }, new ReportsWindowViewModel().PlayerDialog.GetPlayers());
        }
    }
}
