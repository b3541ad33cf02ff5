/*
 * Exercises the reports window's view models. The Hand/Player and Summary/Tournaments helpers
 * build a made-up PlayerStatisticsData, and NewReport hands it to a report with an all-time date
 * range. UpdateAsync is then waited on, and the rows, titles and totals are checked. Tournament
 * reports first get a TournamentInfoRepository registered in Workflow, because buy-ins and known
 * tournaments are read from there. The constructor and Dispose both delete the reports config
 * file, so that a filter one test applies and saves is not loaded by the next test's new view
 * model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using ProtoBuf;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.DataView.Reports;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.DataView
{
    // The reports of the reports window, each over a player's made-up stored hands or tournaments:
    // the rows and totals a user reads.
    public class ReportsTests : IDisposable
    {
        /// <summary>
        /// Every date is an offset from this fixed time: hands are minutes after it and summaries
        /// are hours after it. A hand at -24*60 minutes therefore falls on the day before
        /// Start.Date.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2026, 2, 1, 20, 0, 0);

        public ReportsTests()
        {
            // The currency settings file must exist before amounts are converted. SaveDollar only
            // writes it when it is missing.
            MainCurrencySettings.SaveDollar();
            // The filter state saves and loads its filter files through this repository, so it is
            // registered before any report view model is built.
            Workflow.RegisterInstance(new ReportFilterFileInfoRepository(new ReportFilterSaveLoad()));
            // Removes the last filters a previous test may have saved, so a new view model starts
            // from the default filter.
            File.Delete(new ConfigReports().Path);
        }

        public void Dispose()
        {
            File.Delete(new ConfigReports().Path);
        }

        [Fact]
        public void PositionsReportTotalsTheHandsOfEachSixMaxPositionInDollarsAndBigBlinds()
        {
            // Amounts are in cents with a 100-cent big blind, so the hands are +3, -1, -0.5 and +1
            // bb. The last hand is nine-handed, so its MP1 is reported as full-ring MP.
            var report = NewReport(new PositionsReportViewModel(false), Player(
                Hand(0, Positions.UTG, 300),
                Hand(1, Positions.MP1, -100),
                Hand(2, Positions.BB, -50),
                Hand(3, Positions.MP1, 100, players: 9)));

            // Waiting makes the asserts run against finished rows.
            report.UpdateAsync().Wait();

            Assert.True(report.IsUpdated);
            // BB first, then MP (full-ring MP1), then UTG, which six-handed MP1 joins.
            Assert.Equal(new object[] { Positions.BB, Positions.MP, Positions.UTG }, report.Rows.Select(x => x.Title));
            // UTG holds the UTG hand (+300) and the six-handed MP1 hand (-100): 200 cents, so 2
            // hands and $2.0.
            WinningsData utg = report.Rows[2].WinningsData;
            Assert.Equal(2, utg.HandsCount);
            Assert.Equal(2.0, utg.AmountWon, 6);
            // Win rate is in big blinds per 100 hands: 2 bb over 2 hands is 100, and BB's -0.5 bb
            // over 1 hand is -50.
            Assert.Equal(100, utg.WinRate);
            Assert.Equal(-50, report.Rows[0].WinningsData.WinRate);
            Assert.Equal(4, report.Total.HandsCount);
            // 300 - 100 - 50 + 100 = 250 cents, so $2.5. That is 2.5 bb over 4 hands, or 62.5 bb
            // per 100.
            Assert.Equal(2.5, report.Total.AmountWon, 6);
            Assert.Equal(62.5, report.Total.WinRate);
        }

        [Fact]
        public void HandsOutsideTheDateRangeOrTheFilterAreLeftOut()
        {
            // The first hand has a fish in SB, the second has none, and the third is a day early.
            var report = NewReport(new FishCountReportViewModel(), Player(Hand(0, Positions.BTN, 100, fish: Positions.SB), Hand(1, Positions.BTN, 100), Hand(-24 * 60, Positions.BTN, 100)));
            // Replaces NewReport's all-time range with the single day of Start, which drops the
            // hand of the day before.
            report.DateRangeDialog.LastAppliedDateRange = new ReportDateRange { IsSpecificDatesSelected = true, DateStarts = Start.Date, DateEnds = Start.Date };
            // A bound of 1 leaves out the hand without a fish, as the single row below shows.
            report.FilterState.ReportFilter.ReportHandDataFilter.FishCount.Left = 1;
            // Edits to ReportFilter only reach the report once this command is executed.
            report.FilterState.ApplyFilterCommand.Execute(null);

            report.UpdateAsync().Wait();

            WinningsReportRow row = Assert.Single(report.Rows);
            // The row title is the fish count, 1.
            Assert.Equal(1, row.Title);
            Assert.Equal(1, report.Total.HandsCount);
        }

        // "Won hand" keeps the hands the player won, "Blinds out of queue" those where someone
        // posted the blinds out of turn.
        [Fact]
        public void WonHandAndBlindsOutOfQueueKeepOnlySuchHands()
        {
            // In dollars the won hand is +3.0 and the out-of-queue hand is -1.0.
            ReportHandData won = Hand(0, Positions.BTN, 300), outOfQueue = Hand(1, Positions.BTN, -100);
            won.WonHand = true;
            outOfQueue.SomeonePostedBlindsOutOfQueue = true;
            var report = NewReport(new PositionsReportViewModel(false), Player(won, outOfQueue, Hand(2, Positions.BTN, -50)));
            ReportHandDataFilterViewModel filter = report.FilterState.ReportFilter.ReportHandDataFilter;

            // The finally block resets the filter even when an assert fails.
            try
            {
                filter.WonHand = true;
                report.FilterState.ApplyFilterCommand.Execute(null);
                report.UpdateAsync().Wait();
                Assert.Equal((1, 3.0), (report.Total.HandsCount, report.Total.AmountWon));

                // WonHand is cleared first, so the second check measures only the out-of-queue
                // filter.
                filter.WonHand = false;
                filter.SomeonePostedBlindsOutOfQueue = true;
                report.FilterState.ApplyFilterCommand.Execute(null);
                report.UpdateAsync().Wait();
                Assert.Equal((1, -1.0), (report.Total.HandsCount, report.Total.AmountWon));
            }
            finally
            {
                // The applied filter is the positions report's last one (ConfigReports.I): the next test's starts clear.
                filter.WonHand = filter.SomeonePostedBlindsOutOfQueue = false;
                report.FilterState.ApplyFilterCommand.Execute(null);
            }
        }

        [Fact]
        public void AReportsFilterIsSavedAndComesBackWithTheReport()
        {
            // No Psd is needed, because only the saving of the filter is checked.
            var report = new BbAmountReportViewModel();
            report.FilterState.ReportFilter.ReportHandDataFilter.BbAmount.Left = 2;
            // Applying the filter also writes it to the reports config file that is read back
            // below.
            report.FilterState.ApplyFilterCommand.Execute(null);

            // Reads the file from disk rather than the view model, so the assert proves the filter
            // was saved.
            ReportFiltersState saved = ReportFiltersState.Load(new ConfigReports().Load().GetLastFiltersInfo(ReportTypes.BbAmount, false));

            Assert.Equal(2, saved.CustomFilter.ReportHandDataFilter.BbAmount.Left);
            // A fresh view model takes the saved filter as its active one.
            Assert.Equal(2, new BbAmountReportViewModel().FilterState.ActiveFilter.ReportHandDataFilter.BbAmount.Left);
        }

        [Fact]
        public void AReportKeepsOnlyTheNewestLastFilterFiles()
        {
            var report = new BbAmountReportViewModel();
            // Seven last-filter files are given, f1 to f7.
            report.FilterState.Load(new ReportFiltersState { LastFilters = Enumerable.Range(1, 7).Select(x => new ReportFilterFileInfo(null, $"f{x}.repf")).ToList() });

            // Only the first five are kept, and their Name lacks the ".repf" extension.
            Assert.Equal(new[] { "f1", "f2", "f3", "f4", "f5" }, report.FilterState.LastFiltersDialog.LastFilters.Select(x => x.Name));
        }

        [Fact]
        public void MultiTableReportCountsTheTablesPlayedAtOnce()
        {
            // Two tables in turn, then one table alone once the other had no hand for four minutes.
            var report = NewReport(new MultiTableReportViewModel(), Player(
                Hand(0, Positions.BTN, 100, table: 1),
                Hand(1, Positions.BTN, 100, table: 2),
                Hand(2, Positions.BTN, 100, table: 1),
                Hand(10, Positions.BTN, 100, table: 2)));

            // Tables alternate between 1 and 2 at minutes 0, 1 and 2. The table-2 hand at minute
            // 10 comes eight minutes after table 1's last hand.
            report.UpdateAsync().Wait();

            // Rows are ordered by the number of tables, and each of the two holds two of the four
            // hands.
            Assert.Equal(new object[] { 1, 2 }, report.Rows.Select(x => x.Title));
            Assert.Equal(new[] { 2, 2 }, report.Rows.Select(x => x.WinningsData.HandsCount));
        }

        [Fact]
        public void StackSizesReportGroupsTheStartingStacksInBigBlinds()
        {
            // With a 100-cent big blind these stacks are 15, 250 and 10 bb.
            var report = NewReport(new StackSizesReportViewModel(false), Player(Hand(0, Positions.BTN, 100, stack: 1500), Hand(1, Positions.BTN, 100, stack: 25000), Hand(2, Positions.BTN, 100, stack: 1000)));

            report.UpdateAsync().Wait();

            // The 15 bb and 10 bb stacks fall in "10-20 bb", so 10 belongs to that bucket. The 250
            // bb stack falls in "100+ bb".
            Assert.Equal(new[] { "10-20 bb", "100+ bb" }, report.Rows.Select(x => report.RowTitleConverter.Convert(x.Title)));
            Assert.Equal(new[] { 2, 1 }, report.Rows.Select(x => x.WinningsData.HandsCount));
        }

        [Fact]
        public void BuyInsReportTotalsTheTournamentsOfEachBuyIn()
        {
            // BuyIn includes the rake: 11 with rake 1 is shown as "$10+$1".
            RegisterTournaments(
                new TournamentInfo { Id = 1, BuyIn = 11, Rake = 1, RebuyAmount = 0, TableSize = 9, Currency = Currencies.Dollar },
                new TournamentInfo { Id = 2, BuyIn = 11, Rake = 1, RebuyAmount = 0, TableSize = 9, Currency = Currencies.Dollar },
                new TournamentInfo { Id = 3, BuyIn = 5.5f, Rake = 0.5f, RebuyAmount = 0, TableSize = 9, Currency = Currencies.Dollar });
            // Only tournament 1 pays, 50 for first place.
            var report = NewReport(new BuyInsReportViewModel(), Tournaments(Summary(1, 0, prize: 50, place: 1), Summary(2, 1, prize: 0, place: 7), Summary(3, 2, prize: 0, place: 4)));

            report.UpdateAsync().Wait();

            // Rows go from the smaller buy-in to the larger.
            Assert.Equal(new[] { "$5+$0.5", "$10+$1" }, report.Rows.Select(x => report.RowTitleConverter.Convert(x.Title)));
            TournamentWinningsRow elevens = report.Rows[1];
            // The row keeps the ids of the tournaments grouped under its buy-in.
            Assert.Equal(new long[] { 1, 2 }, elevens.TounamentsIds);
            Assert.Equal(2, elevens.WinningsData.CompletedTournamentsCount);
            // Net won is 50 - 11 - 11 = 28.
            Assert.Equal(28, elevens.WinningsData.NetWon, 6);
            // The asserted value equals tournament 1's prize of 50.
            Assert.Equal(50, elevens.PlacesData.Places1st);
            Assert.Equal(3, report.Total.CompletedTournamentsCount);
            // Total net won is 28 - 5.5 = 22.5.
            Assert.Equal(22.5, report.Total.NetWon, 6);
        }

        [Fact]
        public void TournamentsResultsReportListsTheTypesInAscendingOrder()
        {
            RegisterTournaments(
                new TournamentInfo { Id = 1, BuyIn = 11, Rake = 1, RebuyAmount = 0, TableSize = 9, Currency = Currencies.Dollar },
                new TournamentInfo { Id = 2, BuyIn = 5.5f, Rake = 0.5f, RebuyAmount = 0, TableSize = 9, Currency = Currencies.Dollar });
            var report = NewReport(new TournamentsResultsReportViewModel(), Tournaments(Summary(1, 0, prize: 0, place: 5), Summary(2, 1, prize: 0, place: 4)));

            report.UpdateAsync().Wait();

            // The title's BuyIn excludes the rake: 11 - 1 = 10 and 5.5 - 0.5 = 5. The types come
            // out ascending, although 11 was registered first.
            Assert.Equal(new double?[] { 5, 10 }, report.Rows.Select(x => ((TournamentType)x.Title).BuyIn));
        }

        [Fact]
        public void LastTournamentsReportListsTheKnownTournamentsNewestFirst()
        {
            RegisterTournaments(
                new TournamentInfo { Id = 11, BuyIn = 10, Rake = 1, RebuyAmount = 0, TableSize = 9, Currency = Currencies.Dollar },
                new TournamentInfo { Id = 12, BuyIn = 10, Rake = 1, RebuyAmount = 0, TableSize = 9, Currency = Currencies.Dollar });
            // Tournament 13 has no registered TournamentInfo, so it is left out of the rows and
            // totals.
            var report = NewReport(new LastTournamentsReportViewModel(), Tournaments(Summary(11, 0, prize: 30, place: 2), Summary(12, 1, prize: 0, place: 9), Summary(13, 2, prize: 100, place: 1)));

            report.UpdateAsync().Wait();

            // 12 starts an hour after 11, so it comes first.
            Assert.Equal(new long[] { 12, 11 }, report.Rows.Select(x => x.Summary.TournamentId));
            Assert.Equal(2, report.Total.CompletedTournamentsCount);
            // Net won is (30 - 10) + (0 - 10) = 10, because BuyIn 10 already includes the rake.
            Assert.Equal(10, report.Total.NetWon, 6);
        }

        [Fact]
        public void GraphsReportDrawsTheRunningNetWonOfTheHands()
        {
            // The hands are +2, -1 and +3 bb.
            var report = NewReport(new GraphsReportViewModel(false), Player(Hand(0, Positions.BTN, 200), Hand(1, Positions.BB, -100), Hand(2, Positions.SB, 300)));

            report.UpdateAsync().Wait();

            // A cash player's report gets the win graph view model.
            var graph = Assert.IsType<WinGraphReportViewModel>(report.Graph);
            // Running totals 0, 2, 1, 4 big blinds, from the highest (top, 0) to the lowest (bottom, 1).
            Assert.Equal(new[] { 1.0, 0.5, 0.75, 0.0 }, graph.Graph.Points.Select(x => x.AmountWon));
            // X runs from 0 to 1 in equal steps over four points. Each amount is (max - total) /
            // (max - min), so the total of 2 gives (4 - 2) / 4 = 0.5.
            Assert.Equal(new[] { 0.0, 1 / 3.0, 2 / 3.0, 1.0 }, graph.Graph.Points.Select(x => x.X));
        }

        /// <summary>
        /// Returns the concrete type, so callers keep its specific Rows and Total.
        /// </summary>
        private static T NewReport<T>(T report, PlayerStatisticsData psd) where T : ReportViewModel
        {
            report.Psd = psd;
            // All time, so that no hand is lost to the dialog's default range.
            report.DateRangeDialog.LastAppliedDateRange = new ReportDateRange { AllTime = true };
            return report;
        }

        /// <summary>
        /// HandId is derived from minutes, so hands at distinct minutes get distinct ids. TableSize
        /// follows players, so players: 9 makes a full-ring hand. The default stack of 10000 cents
        /// is 100 bb.
        /// </summary>
        private static ReportHandData Hand(int minutes, Positions position, int amountWonInCents, int players = 6, int table = 1, int stack = 10000, Positions fish = Positions.None)
        {
            return new ReportHandData
            {
                Date = Start.AddMinutes(minutes),
                HandId = minutes + 1000,
                Position = position,
                AmountWon = amountWonInCents,
                BBAmount = 100,
                InitialStackSize = stack,
                InitialPlayersCount = players,
                TableSize = players,
                TableNameMask = table,
                FishPositions = fish,
                Currency = Currencies.Dollar
            };
        }

        /// <summary>
        /// Only cash hands are filled; the tournament set is empty, not null.
        /// </summary>
        private static PlayerStatisticsData Player(params ReportHandData[] hands)
        {
            return new PlayerStatisticsData
            {
                ReportData = new PlayerReportData { CashDatas = new SortedSet<ReportHandData>(hands), TourneysDatas = new SortedSet<ReportHandData>(), LockObject = new object() }
            };
        }

        /// <summary>
        /// Each tournament lasts one hour from its start.
        /// </summary>
        private static PlayerTournamentSummary Summary(long id, int hours, float prize, int place)
        {
            return new PlayerTournamentSummary { TournamentId = id, Prize = prize, Place = place, DateStart = Start.AddHours(hours), DateEnd = Start.AddHours(hours + 1) };
        }

        private static PlayerStatisticsData Tournaments(params PlayerTournamentSummary[] summaries)
        {
            // ToDictionary throws on a repeated tournament id.
            return new PlayerStatisticsData { TournamentSummaries = new PlayerTournamentSummaries { Summaries = summaries.ToDictionary(x => x.TournamentId) } };
        }

        /// <summary>
        /// Each call registers a new repository that holds only the given tournaments.
        /// </summary>
        private static void RegisterTournaments(params TournamentInfo[] tournaments)
        {
            var repository = new TournamentInfoRepository();
            foreach (TournamentInfo tournament in tournaments)
                repository.AddOrUpdate(tournament);
            Workflow.RegisterInstance(repository);
        }
    }

    // The settings a user saves when choosing dollars as the main currency (the program's amounts
    // are converted to it).
    public static class MainCurrencySettings
    {
        /// <summary>
        /// protobuf-net maps fields by their member numbers, so the numbers must stay as they are.
        /// </summary>
        [ProtoContract]
        private class Saved
        {
            [ProtoMember(1)] public double EuroToUsdRatio = 1.1;
            [ProtoMember(2)] public double PoundToUsdRatio = 1.25;
            [ProtoMember(3)] public int MainCurrency = (int)Currencies.Dollar;
        }

        public static void SaveDollar()
        {
            // The folder is under the current working directory.
            string folder = Path.Combine(Environment.CurrentDirectory, "Config");
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "ConfigCurrencies.cg");
            // An existing file is kept, so settings already saved there are not overwritten.
            if (!File.Exists(path))
                new SaveLoadObjectProto().SaveObject(path, new Saved());
        }
    }
}
