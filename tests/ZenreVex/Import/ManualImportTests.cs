/*
 * Runs the manual import over folders of hand files and checks what reaches the database: hand
 * rows, players' base stats, summaries left for the build, duplicates and cached fish or reg
 * answers. Import sorts the folder's files by path and feeds them to ImportLightFromFiles, whose
 * observer gives the counts asserted. Services the import reaches through Workflow are registered
 * around a run and set back afterwards, so no test leaves them to another. The last tests read
 * stored hands back for the export and the hands tabs.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using Moq;
using Xunit;
using ZenreVex.Database;
using ZenreVex.Database.Providers;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using CalsaLia.Tests.ZenreVex.Database;
using CalsaLia.Tests.ZenreVex.Parse;
using CalsaLia.Tests.ZenreVex.DataView;

namespace CalsaLia.Tests.ZenreVex.Import
{
    /// <summary>
    /// Manual import of a folder of hand-history files into the database (local PostgreSQL).
    /// </summary>
    [Collection(nameof(LocalPostgresCollection))]
    public class ManualImportTests : LocalPostgresTests
    {
        private static LightImportObserver Import(string folder)
        {
            var observer = new LightImportObserver();
            // The paths are sorted, so files are taken in the same order on every run.
            ImportHelper.ImportLightFromFiles(HandsFromFilesProvider.GetHhFiles(folder).OrderBy(x => x).ToList(), CancellationToken.None, observer, DateTime.MinValue);
            return observer;
        }

        /// <summary>
        /// Reads every players row and filters in memory, so an empty array means the player has no
        /// row.
        /// </summary>
        private static (int Hands, int Vpip, int Pfr, int VpipOpps)[] Stats(Rooms room, string nickname)
        {
            return "select room_id, nickname, hands, vpip_cases, pfr_cases, vpip_opps from players"
                .ExecuteQuery(dr => (Room: (Rooms)dr[0].ToInt(), Nickname: dr[1].ToString(), Stats: (dr[2].ToInt(), dr[3].ToInt(), dr[4].ToInt(), dr[5].ToInt())))
                .Where(x => x.Room == room && x.Nickname == nickname).Select(x => x.Stats).ToArray();
        }

        [Fact]
        public void FolderOfHandFilesIsStoredOnceWithBaseStatsAndHandsComeBackProcessed()
        {
            UseNewDatabase();
            string folder = Path.Combine(Environment.CurrentDirectory, "hh");
            Directory.CreateDirectory(folder);
            // stars.txt holds one cash and one tournament PokerStars hand. wpn.txt holds the WPN
            // hand twice, the second with a new game id, so both count as new. notes.txt is not a
            // hand history.
            File.WriteAllText(Path.Combine(folder, "stars.txt"), PokerStarsParserTests.CashHand + "\r\n\r\n\r\n" + PokerStarsParserTests.TournamentHand + "\r\n");
            File.WriteAllText(Path.Combine(folder, "wpn.txt"), WPNParserTests.CashHand + "\n\n" + WPNParserTests.CashHand.Replace("Game ID: 812345678", "Game ID: 812345679"));
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "Not a hand history.\nJust notes.");

            LightImportObserver observer = Import(folder);

            // All three files count as processed, notes included, with four hands stored and no
            // duplicates.
            Assert.Equal((3, 4, 0), (observer.FilesProcessedCount, observer.HandsProcessedCount, observer.DuplicatesCount));
            Assert.True(observer.IsCompleted);
            Assert.Equal(4, "select count(*) from handhistory".ExecuteInt());
            // Hero at PokerStars has 2 hands, 2 VPIP cases, 1 PFR case and 2 VPIP chances.
            Assert.Equal(new[] { (2, 2, 1, 2) }, Stats(Rooms.PokerStars, "Hero"));
            // The two WPN hands are the same play, so each of Hero's counts is 2.
            Assert.Equal(new[] { (2, 2, 2, 2) }, Stats(Rooms.WinningPokerNetwork, "Hero"));
            // Players not dealt in (sitting out) have no hand counted.
            Assert.Empty(Stats(Rooms.PokerStars, "Cid"));
            Assert.Empty(Stats(Rooms.WinningPokerNetwork, "Ned"));

            var hands = "select hh_id, room_id, hh from handhistory order by gamenumber"
                .ExecuteQuery(dr => Hand.FromDatabaseHh(dr[0].ToInt(), (Rooms)dr[1].ToInt(), dr[2].ToString()));
            // Hands rebuilt from their stored text come back processed and carry their database
            // id.
            Assert.All(hands, x => Assert.True(x.IsProcessed && x.IdInDatabase > 0));
            // Ordered by game number, the WPN hands come first. 230000000001 is the PokerStars
            // cash hand, in which Hero won 12.2.
            Assert.Equal(new[] { 812345678L, 812345679, 230000000001, 231000000002 }, hands.Select(x => x.GameNumber));
            Assert.Equal(12.2, hands[2].HeroPlayer.AmountWonInHand, 6);

            // The same files again are skipped; the same hands under another file are duplicates.
            File.Copy(Path.Combine(folder, "stars.txt"), Path.Combine(folder, "stars copy.txt"));
            observer = Import(folder);
            // The result is 0 processed and 2 duplicates, so the row count and Hero's stats do not
            // change.
            Assert.Equal((0, 2), (observer.HandsProcessedCount, observer.DuplicatesCount));
            Assert.Equal(4, "select count(*) from handhistory".ExecuteInt());
            Assert.Equal(new[] { (2, 2, 1, 2) }, Stats(Rooms.PokerStars, "Hero"));
        }

        // A tournament summary file is stored as a summary, left for the build, and only once.
        [Fact]
        public void SummaryFileIsStoredOnceForTheBuild()
        {
            UseNewDatabase();
            string folder = Path.Combine(Environment.CurrentDirectory, "hh");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "TS20211201 T3100000001 No Limit Hold'em $4.40 + $0.60.txt"), AutoImportTests.Summary);
            // Two summary files hold the same tournament, and only one summary ends up stored.
            File.WriteAllText(Path.Combine(folder, "TS20211201 T3100000001 copy.txt"), AutoImportTests.Summary);

            Import(folder);

            // The summary waits among the unbuilt summaries, and no hand row comes from it.
            Assert.Equal(new[] { 3100000001L }, new UnbuiltTournamentSummariesProvider().GetUnbuiltSummaries().Select(x => x.Data.TournamentId));
            Assert.Equal(0, "select count(*) from handhistory".ExecuteInt());
        }

        // A hand list's export of stored hands by their ids, as the replayer's list does it.
        [Fact]
        public void StoredHandsAreExportedWithTheSummaryOfTheirTournament()
        {
            UseNewDatabase();
            string folder = Path.Combine(Environment.CurrentDirectory, "hh");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "hands.txt"), PokerStarsParserTests.CashHand + "\n\n\n" + PokerStarsParserTests.TournamentHand);
            File.WriteAllText(Path.Combine(folder, "TS20211201 T3100000001.txt"), AutoImportTests.Summary);
            // The players' counts stay with this test.
            Workflow.RegisterInstance(new PlayersBaseStatsRepository());
            Import(folder);
            // The repository is unregistered right after the import, so later code does not reach
            // it.
            Workflow.RegisterInstance<PlayersBaseStatsRepository>(null);
            var ids = "select hh_id from handhistory order by hh_id".ExecuteQuery(dr => dr[0].ToInt());
            string export = Path.Combine(Environment.CurrentDirectory, "export");

            // Hands are loaded by id and written to the export folder, together with summaries
            // taken from TournamentSummaryRepository; the last argument is false.
            HandsSaveResult result = new ExportHandsHelper().Export(ids.ToHandsFromDatabase(), export, CancellationToken.None, new TournamentSummaryRepository(), false);

            Assert.Equal((2, 1), (result.HandsSaved, result.TournamentSummariesSaved));
            // Each hand goes to a file named by its game number.
            Assert.StartsWith("PokerStars Hand #231000000002", File.ReadAllText(Path.Combine(export, "231000000002.txt")));
            // The summary is written as TS plus the tournament id, with \n line ends.
            Assert.Equal(AutoImportTests.Summary.Replace("\r\n", "\n"), File.ReadAllText(Path.Combine(export, "TS3100000001.txt")));
        }

        [Fact]
        public void HandTwiceInAFileIsStoredOnceAndItsPlayersCachedFishAnswersAreDroppedAndKeptPerGameType()
        {
            UseNewDatabase();
            var baseStats = new PlayersBaseStatsRepository();
            baseStats.Load();
            Workflow.RegisterInstance(baseStats);
            // The color markers provider is a Moq mock with no setup. IRegHelper is a real
            // RegHelper, so its cached answers can be observed.
            Workflow.RegisterInstance(new Mock<IColorMarkersProvider>().Object);
            var regHelper = new RegHelper();
            Workflow.RegisterInstance<IRegHelper>(regHelper);
            try
            {
                // Here a regular is a player with a hand: Dora has none yet and is cached as a fish.
                var gameType = new GameTypeOption { FishRegOption = new FishRegOption { HandsRange = new global::ZenreVex.Common.Range(1) } };
                Assert.False(regHelper.IsReg("Dora", Rooms.PokerStars, gameType));
                string folder = Path.Combine(Environment.CurrentDirectory, "hh");
                Directory.CreateDirectory(folder);
                // The same cash hand appears twice in one file.
                File.WriteAllText(Path.Combine(folder, "twice.txt"), PokerStarsParserTests.CashHand + "\r\n\r\n\r\n" + PokerStarsParserTests.CashHand + "\r\n");

                LightImportObserver observer = Import(folder);

                // The second copy is a duplicate, so one hand is stored and Dora is counted once.
                Assert.Equal((1, 1), (observer.HandsProcessedCount, observer.DuplicatesCount));
                Assert.Equal(1, "select count(*) from handhistory".ExecuteInt());
                Assert.Equal(1, baseStats.Get("Dora", Rooms.PokerStars).Hands);
                // After the import Dora's cached fish answer is gone, and her one hand makes her a
                // regular.
                Assert.True(regHelper.IsReg("Dora", Rooms.PokerStars, gameType));
                // Another game type's definition gets its own answer: there a regular has two hands.
                var twoHands = new GameTypeOption { Id = 4, FishRegOption = new FishRegOption { HandsRange = new global::ZenreVex.Common.Range(2) } };
                // Game type 4 needs two hands, so Dora's single hand still answers fish there.
                Assert.False(regHelper.IsReg("Dora", Rooms.PokerStars, twoHands));
            }
            finally
            {
                Workflow.RegisterInstance<PlayersBaseStatsRepository>(null);
                Workflow.RegisterInstance<IColorMarkersProvider>(null);
                Workflow.RegisterInstance<IRegHelper>(null);
            }
        }

        // The hands of a report row, read back into the hands tabs, show what the hero won: a cash
        // hand's in dollars, a tournament hand's in chips.
        [Fact]
        public void TheHandsTabShowsEachHandsNetWonInDollarsOrChips()
        {
            UseNewDatabase();
            // The main currency is set to dollars before the hands are shown.
            MainCurrencySettings.SaveDollar();
            // The registered repository is kept aside while a fresh one takes the import's counts,
            // and it is put back afterwards.
            var baseStats = Workflow.Get<PlayersBaseStatsRepository>();
            Workflow.RegisterInstance(new PlayersBaseStatsRepository());
            // ImportLightFromHh imports the two hand texts directly, without files.
            ImportHelper.ImportLightFromHh(new[] { PokerStarsParserTests.CashHand, PokerStarsParserTests.TournamentHand }, CancellationToken.None, new LightImportObserver(), DateTime.MinValue);
            Workflow.RegisterInstance(baseStats);
            var stored = "select hh_id, room_id, hh from handhistory order by gamenumber"
                .ExecuteQuery(dr => Hand.FromDatabaseHh(dr[0].ToInt(), (Rooms)dr[1].ToInt(), dr[2].ToString())).ToList();
            // Each stored hand becomes a report row for its hero.
            var datas = stored.Select(x => ReportHandData.FromHand(x, x.HeroPlayer, x.IdInDatabase, null)).ToList();

            var tabs = new HandsTabsViewModel(datas, null, null, new BitPotPolicyByPotSize());

            Assert.True(datas[1].IsTourney);
            // Net won in the first tab must equal each hero's AmountWonInHand rounded to cents,
            // with both sides taken in game-number order.
            Assert.Equal(stored.Select(x => Math.Round(x.HeroPlayer.AmountWonInHand, 2)), tabs.Tabs[0].Hands.OrderBy(x => x.Hand.GameNumber).Select(x => Math.Round(x.NetWon, 2)));
        }
    }
}
