/*
 * Runs the auto-import over a watched folder the way AutoImportWorker does at start, then reads
 * the database to check what was stored. The folder holds a PokerStars hand file, its tournament
 * summary, an iPoker XML file and an unrelated PDF. Hand files go through GetHandsToImportFromFile
 * and ImportNewHands, and summaries go through ImportTournamentSummary. The repositories the
 * import uses are reached through Workflow, so they are registered before the run and unregistered
 * after it. A second run over the same folder must store nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.Import.AutoImport;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;
using CalsaLia.Tests.ZenreVex.Database;
using CalsaLia.Tests.ZenreVex.Parse;

namespace CalsaLia.Tests.ZenreVex.Import
{
    /// <summary>
    /// The auto-import of a watched folder (PokerStars hands and tournament summary, iPoker's XML),
    /// file by file as AutoImportWorker does it, into the database (local PostgreSQL).
    /// </summary>
    [Collection(nameof(LocalPostgresCollection))]
    public class AutoImportTests : LocalPostgresTests
    {
        /// <summary>
        /// In this summary Hero finishes first for $22.00. The buy-in line is checked below as a
        /// buy-in of 4.9 (4.40 + 0.50) and a rake of 0.1. Other tests reuse the text.
        /// </summary>
        internal const string Summary = @"PokerStars Tournament #3100000001, No Limit Hold'em
Buy-In: $4.40/$0.50/$0.10 USD
9 players
Total Prize Pool: $44.00 USD
Tournament started 2021/12/01 18:00:00 ET

  1: Hero (Russia), $22.00 (50%)
  2: Eve (Canada), $13.20 (30%)
  3: Finn (Peru), $8.80 (20%)
  9: Gus (Chile),
You finished in 1st place and received $22.00.";

        /// <summary> What AutoImportWorker does with each file of its folders when it starts. </summary>
        private static void AutoImport(AutoImportHelper helper)
        {
            // Takes the files of every configured folder, temp data left out, in the order
            // AutoImportFilesSorter gives.
            foreach (string file in ConfigAutoImport.I.AutoImportFolders.SelectMany(HandsFromFilesProvider.GetHhFilesExcludingTempData).OrderBy(x => x, new AutoImportFilesSorter()))
            {
                // Only the file name decides whether a file is a summary; the summary file below
                // is named so that it is taken as one.
                if (TournamentSummaryParseHelper.IsTournamentSummary(FileHelper.GetJustFileName(file)))
                    helper.ImportTournamentSummary(file);
                else
                    helper.ImportNewHands(helper.GetHandsToImportFromFile(file));
            }
        }

        [Fact]
        public void WatchedFolderGetsItsHandsAndTournamentResultStoredAndOtherFilesLeftAlone()
        {
            UseNewDatabase();
            // The large-objects table is created before TournamentInfoRepository loads from the
            // new database.
            LargeObjectsTableHelper.CreateTableIfNotExists();
            var baseStats = new PlayersBaseStatsRepository();
            baseStats.Load();
            var tournaments = new TournamentInfoRepository();
            tournaments.Load();
            var psdCache = new PsdCache();
            Workflow.RegisterInstance(baseStats);
            Workflow.RegisterInstance(tournaments);
            Workflow.RegisterInstance(psdCache);
            Workflow.RegisterInstance(new AliasPsdCache(psdCache));
            try
            {
                ImportWatchedFolder(baseStats);
            }
            finally
            {
                // The repositories of this database are not left to the other tests.
                Workflow.RegisterInstance<PlayersBaseStatsRepository>(null);
                Workflow.RegisterInstance<TournamentInfoRepository>(null);
                Workflow.RegisterInstance<PsdCache>(null);
                Workflow.RegisterInstance<AliasPsdCache>(null);
                // The watched folder is removed from the shared config as well.
                ConfigAutoImport.I.AutoImportFolders = new List<string>();
            }
        }

        private static void ImportWatchedFolder(PlayersBaseStatsRepository baseStats)
        {
            string folder = Path.Combine(Environment.CurrentDirectory, "watched");
            Directory.CreateDirectory(folder);
            string hands = Path.Combine(folder, "HH20211201 T3100000001 No Limit Hold'em $4.40 + $0.60.txt");
            string summary = Path.Combine(folder, "TS20211201 T3100000001 No Limit Hold'em $4.40 + $0.60.txt");
            string iPoker = Path.Combine(folder, "Athens-20180316.xml");
            string other = Path.Combine(folder, "notes.pdf");
            File.WriteAllText(hands, PokerStarsParserTests.CashHand + "\r\n\r\n\r\n" + PokerStarsParserTests.TournamentHand + "\r\n");
            File.WriteAllText(summary, Summary);
            // The iPoker sample's game element is copied, its game number 5432109876 is changed to
            // 5432109877, and the copy is put back before the closing session tag. The file then
            // holds two distinct games.
            string game = RoomParsersTests.IPokerHand.Substring(RoomParsersTests.IPokerHand.IndexOf("  <game", StringComparison.Ordinal)).Replace("</session>", "");
            File.WriteAllText(iPoker, RoomParsersTests.IPokerHand.Replace("</session>", game.Replace("5432109876", "5432109877") + "</session>"));
            File.WriteAllText(other, "Not a hand history.");
            ConfigAutoImport.I.AutoImportFolders = new List<string> { folder };

            AutoImport(new AutoImportHelper());

            // Four hands are stored: the two iPoker games and the two PokerStars hands. The
            // summary and the PDF add none.
            Assert.Equal(new[] { 5432109876L, 5432109877, 230000000001, 231000000002 }, "select gamenumber from handhistory order by gamenumber".ExecuteQuery(dr => (long)dr[0]));
            Assert.True(ImportedFilesService.IsFileImported(hands) && ImportedFilesService.IsFileImported(iPoker));
            // Hero's base stats count both PokerStars hands, cash and tournament.
            Assert.Equal(2, baseStats.Get("Hero", Rooms.PokerStars).Hands);

            // The summary is kept as a row holding its tournament id, its room and the parse data
            // serialized with ProtoHelper.
            var stored = "select tournament_id, room_id, data from tournament_summaries"
                .ExecuteQuery(dr => ((long)dr[0], (Rooms)dr[1].ToInt(), ProtoHelper.Deserialize<TournamentSummaryParseData>((byte[])dr[2]))).Single();
            Assert.Equal((3100000001L, Rooms.PokerStars), (stored.Item1, stored.Item2));
            PlayerTournamentSummaryParseData hero = stored.Item3.PlayerDatas.Single(x => x.IsHero);
            Assert.Equal(("Hero", 1, 22.0), (hero.Nickname, hero.Place, hero.Prize));
            // The buy-in is rounded because 4.40 + 0.50 need not sum to exactly 4.9 in floating
            // point.
            Assert.Equal((4.9, 0.1, Currencies.Dollar), (Math.Round(stored.Item3.BuyIn, 6), stored.Item3.Rake, stored.Item3.Currency));

            // The PDF stays in place and is not marked as imported.
            Assert.True(File.Exists(other));
            Assert.False(ImportedFilesService.IsFileImported(other));

            // The folder again: nothing new is stored.
            AutoImport(new AutoImportHelper());
            Assert.Equal(4, "select count(*) from handhistory".ExecuteInt());
            Assert.Equal(1, "select count(*) from tournament_summaries".ExecuteInt());
        }
    }
}
