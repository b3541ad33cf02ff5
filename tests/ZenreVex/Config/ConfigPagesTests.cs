using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalsaLia.Tests.ZenreVex.Database;
using ClientServerCommon;
using Common;
using Gurock.SmartInspect;
using Xunit;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Import;

namespace CalsaLia.Tests.ZenreVex.Config
{
    /// <summary>
    /// The settings window's pages, through their view models as ConfigPage makes and saves them,
    /// in a temporary working directory (the settings files go to its Config folder).
    /// </summary>
    [Collection(nameof(LocalPostgresCollection))]
    public class ConfigPagesTests : LocalPostgresTests
    {
        private class FolderDialog : IFileDialogs
        {
            private readonly string folder;
            public FolderDialog(string folder) => this.folder = folder;
            public string ChooseDirectory(string initialDirectory = null) => folder;
            public System.Collections.Generic.List<string> ChooseFiles(bool multiSelect = true, string filter = null) => null;
            public string ChooseFileToSave(string defDir, string extension = null) => null;
        }

        // A bet size removed and a switch turned on are saved; reset to default brings back the
        // default sizes (ConfigBetSizing's own defaults) and the switch off, and saving keeps them.
        [Fact]
        public void ResetToDefaultRestoresAChangedSetting()
        {
            var page = new ConfigPage("Bet Sizing", () => ConfigPage.CreateViewModel(typeof(ConfigBetSizing)), typeof(ConfigBetSizing));
            var betSizing = (ConfigBetSizingViewModel)page.ViewModel;
            betSizing.BetSizingOptions = betSizing.BetSizingOptions.Skip(1).ToList();
            betSizing.DoNotCalculateBetSizingStats = true;
            ConfigPage.Save(new[] { page });
            Assert.True(new ConfigBetSizing().Load().DoNotCalculateBetSizingStats);

            betSizing.ResetToDefault();
            ConfigPage.Save(new[] { page });

            var saved = new ConfigBetSizing().Load();
            Assert.False(saved.DoNotCalculateBetSizingStats);
            Assert.Equal(new ConfigBetSizing().Default().BetSizingOptions.Select(x => x.IdShort), saved.BetSizingOptions.Select(x => x.IdShort));
        }

        // The stats building page's longest break within a session is what cuts a player's hands
        // into sessions: with 60 minutes, a pause of 45 no longer starts a new one.
        [Fact]
        public void BreakSavedOnTheStatsBuildingPageCutsSessions()
        {
            var before = ConfigStatsBuilding.I.Clone();
            var page = new ConfigPage("Stats Building", () => ConfigPage.CreateViewModel(typeof(ConfigStatsBuilding)), typeof(ConfigStatsBuilding));
            try
            {
                var hand = new global::ZenreVex.DataModel.ReportHandData { Date = new DateTime(2026, 3, 1, 18, 0, 0), Currency = global::ZenreVex.Poker.Currencies.Dollar };
                var later = new global::ZenreVex.DataModel.ReportHandData { Date = hand.Date.AddMinutes(45), Currency = hand.Currency };
                global::ZenreVex.DataView.SessionsSummary summary;
                CalsaLia.Tests.ZenreVex.DataView.MainCurrencySettings.SaveDollar();
                Assert.Equal(2, global::ZenreVex.DataView.SessionsHelper.GetSessions(new[] { hand, later }, out summary).Count);

                ((ConfigStatsBuildingViewModel)page.ViewModel).MaxBreakDuringSessionMin = 60;
                ConfigPage.Save(new[] { page });

                Assert.Equal(60, new ConfigStatsBuilding().Load().MaxBreakDuringSessionMin);
                Assert.Single(global::ZenreVex.DataView.SessionsHelper.GetSessions(new[] { hand, later }, out summary));
            }
            finally
            {
                Restore(ConfigStatsBuilding.I, before);
            }
        }

        // The HUD page's area gaps and scaling are what the HUD's area is made of: scaling off
        // keeps the HUD's size on a table twice the design size, on, its smallest scale holds it
        // at 1 on a table half the design size; the saved switch reads back off.
        [Fact]
        public void HudAreaFollowsTheHudPagesGapsAndScaling()
        {
            var before = ConfigHudGeneral.I.Clone();
            var page = new ConfigPage("Hud General", () => ConfigPage.CreateViewModel(typeof(ConfigHudGeneral)), typeof(ConfigHudGeneral));
            var hud = (ConfigHudGeneralViewModel)page.ViewModel;
            var design = global::ZenreVex.Hud.HudScaleHelper.DesignSize;
            try
            {
                hud.EnableHudScaling = false;
                hud.HudAreaGapX = 20;
                hud.HudAreaGapY = 0;
                ConfigPage.Save(new[] { page });

                Assert.False(new ConfigHudGeneral().Load().EnableHudScaling);
                Assert.Equal(0, new ConfigHudGeneral().Load().HudAreaGapY);
                var area = global::ZenreVex.Hud.HudScaleHelper.GetHudTableArea(new System.Windows.Rect(100, 50, 2 * design.Width, 2 * design.Height));
                Assert.Equal(1, area.ScaleX);
                Assert.Equal(new System.Windows.Rect(80, 50, 2 * design.Width + 40, 2 * design.Height), area.Area);

                hud.EnableHudScaling = true;
                hud.MinScaleRatio = 1;
                ConfigPage.Save(new[] { page });
                area = global::ZenreVex.Hud.HudScaleHelper.GetHudTableArea(new System.Windows.Rect(0, 0, design.Width / 2, design.Height / 2));
                Assert.Equal(1, area.ScaleY);
                Assert.Equal(design.Width / 2 + 40, area.Area.Width);
            }
            finally
            {
                Restore(ConfigHudGeneral.I, before);
            }
        }

        private static void Restore<T>(T settings, T before)
        {
            foreach (var field in typeof(T).GetFields())
                field.SetValue(settings, field.GetValue(before));
        }

        // The databases page: a new database is named and activated; the settings go to
        // SwitchDatabase.exe (here a script that keeps its argument) and the program ends, which
        // needs WPF; the program's start on those settings (Loader) then makes the database.
        [Fact]
        public async Task DatabaseCreatedAndActivatedOnTheDatabasesPageIsMadeOnTheNextStart()
        {
            File.WriteAllText("SwitchDatabase.exe", "#!/bin/sh\necho \"$1\" > handed-on.txt\n");
            Process.Start("chmod", "+x SwitchDatabase.exe").WaitForExit();
            ServerConnection bundled = ConfigDbServer.I.BundledServerConnection;
            ConfigDbServer.I.BundledServerConnection = LocalServer();
            try
            {
                var page = new ConfigDatabasesViewModel();
                page.Databases = (await page.GetDatabasesAsync()).ToObservableCollection();
                page.CreateDatabaseCommand.Execute(null);
                Assert.False(page.CreateDatabaseCommand.CanExecute(null));
                string name = NewDatabaseName();
                page.SelectedDatabase.Name = name;

                Assert.Throws<TypeInitializationException>(() => page.ActivateDatabaseCommand.Execute(page.SelectedDatabase));
                Assert.True(ApplicationHelper.IsShuttingDown);
                for (int i = 0; i < 100 && !File.Exists("handed-on.txt"); i++)
                    Thread.Sleep(50);
                var handedOn = ProtoHelper.Deserialize<ConfigDbServer>(Convert.FromBase64String(File.ReadAllText("handed-on.txt").Trim()));
                Assert.False(handedOn.IsUsingCustomServer);
                Assert.Equal(name, handedOn.DatabaseName);
                Assert.DoesNotContain(name, page.GetDatabases().Select(x => x.Name));

                await DatabaseLoader.CreateDatabaseIfNotExists(handedOn.DatabaseName, LocalServer(), null);

                Assert.True(DatabaseService.IsBuilt(LocalServer(), name));
                Assert.Contains(name, page.GetDatabases().Select(x => x.Name));
            }
            finally
            {
                ApplicationHelper.IsShuttingDown = false;
                ConfigDbServer.I.BundledServerConnection = bundled;
            }
        }

        // A folder added on the auto-import page is saved, and the auto import started afterwards
        // watches it: a hand history written there is imported.
        [Fact]
        public void FolderAddedOnTheAutoImportPageIsWatched()
        {
            UseNewDatabase();
            string folder = Directory.CreateDirectory(Path.Combine(Environment.CurrentDirectory, "hands")).FullName;
            Workflow.RegisterInstance<IFileDialogs>(new FolderDialog(folder));
            var page = new ConfigPage("Auto Import", () => new ConfigAutoImportViewModel(ConfigAutoImport.I));

            ((ConfigAutoImportViewModel)page.ViewModel).AutoImportFolders.AddNewItemCommand.Execute(null);
            ConfigPage.Save(new[] { page });

            Assert.Equal(new[] { folder }, new ConfigAutoImport().Load().AutoImportFolders);
            // The worker and the repositories listen on an event bus of their own, dropped after
            // the test, so that none of them hears the other tests' events.
            var events = Workflow.EventAggregator;
            Workflow.EventAggregator = new Microsoft.Practices.Prism.Events.EventAggregator();
            // What the program's start gives the import (ModelModule's profiles and aliases, DatabaseModule, LicenseModule).
            Workflow.RegisterInstance(new Repository<global::ZenreVex.Model.HudProfile>(new SaveLoadObjectJson(), folder, ".hud", folder));
            Workflow.RegisterInstance(new Repository<global::ZenreVex.Model.PopupProfile>(new SaveLoadObjectJson(), folder, ".popup", folder));
            Workflow.RegisterInstance(new Repository<global::ZenreVex.Model.PlayerAlias>(new SaveLoadObjectJson(), folder, ".alias", folder));
            Workflow.Get<PlayersBaseStatsRepository>().Load();
            Workflow.Get<PlayersRepository>().Load();
            Workflow.RegisterInstance(new AliasPsdCache(Workflow.Get<PsdCache>()));
            Workflow.RegisterInstance<IEncryptedMessageSender>(new EncryptedMessageSender(new MessageSenderClient("127.0.0.1", 5050, 0), SiAuto.Main,
                new ClientPacketHeader("fp", null, null, "pc", null, null), null));
            var worker = new AutoImportWorker();
            var imported = new ManualResetEventSlim();
            Action<global::ZenreVex.ParseAndProcess.Hand> onImported = x => imported.Set();
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(onImported, true);
            worker.Start();
            try
            {
                File.WriteAllText(Path.Combine(folder, "hand.txt"), CalsaLia.Tests.ZenreVex.Parse.PokerStarsParserTests.CashHand);
                Assert.True(imported.Wait(TimeSpan.FromSeconds(20)));
            }
            finally
            {
                worker.Stop();
                Workflow.EventAggregator.GetEvent<HandAutoImported>().Unsubscribe(onImported);
                ConfigAutoImport.I.AutoImportFolders.Clear();
                // The repositories of this database are not left to the other tests.
                Workflow.RegisterInstance<PlayersBaseStatsRepository>(null);
                Workflow.RegisterInstance<PlayersRepository>(null);
                Workflow.RegisterInstance<AliasPsdCache>(null);
                Workflow.RegisterInstance<Repository<global::ZenreVex.Model.HudProfile>>(null);
                Workflow.RegisterInstance<Repository<global::ZenreVex.Model.PopupProfile>>(null);
                Workflow.RegisterInstance<Repository<global::ZenreVex.Model.PlayerAlias>>(null);
                AutoImportHelper.AutoImportedHands.Clear();
                Workflow.EventAggregator = events;
            }
        }
    }
}
