/*
 * Checks TournamentInfoRepository, which keeps all tournaments in one large object of the
 * database. Save writes the whole set and Load reads it back. Entries come from AddOrUpdate, from
 * an imported tournament hand or from a tournament summary. A player's money invested and net won
 * in a tournament are worked out from these entries.
 */
using Xunit;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;
using CalsaLia.Tests.ZenreVex.Database;
using CalsaLia.Tests.ZenreVex.Parse;

namespace CalsaLia.Tests.ZenreVex.Import
{
    /// <summary>
    /// The tournaments kept as one large object of the program's database (local PostgreSQL).
    /// </summary>
    [Collection(nameof(LocalPostgresCollection))]
    public class TournamentInfoRepositoryTests : LocalPostgresTests
    {
        /// <summary>
        /// Returns a new repository loaded from the database, so only saved entries are seen.
        /// </summary>
        private static TournamentInfoRepository Loaded()
        {
            var repository = new TournamentInfoRepository();
            repository.Load();
            return repository;
        }

        [Fact]
        public void SavedTournamentsComeBackAfterALoadAndTheLatestSaveWins()
        {
            UseNewDatabase();
            // The large-objects table is created before the first Load.
            LargeObjectsTableHelper.CreateTableIfNotExists();

            var repository = Loaded();
            // An unknown id gives null.
            Assert.Null(repository.Get(5));
            repository.AddOrUpdate(new TournamentInfo { Id = 5, BuyIn = 10, Room = Rooms.PokerStars });
            repository.AddOrUpdate(new TournamentInfo { Id = 6, BuyIn = 20 });
            repository.Save();

            var reloaded = Loaded();
            Assert.Equal(10f, reloaded.Get(5).BuyIn);
            Assert.Equal(Rooms.PokerStars, reloaded.Get(5).Room);
            Assert.Equal(20f, reloaded.Get(6).BuyIn);

            // Saving again with id 5 replaces the buy-in of 10 with 11.
            reloaded.AddOrUpdate(new TournamentInfo { Id = 5, BuyIn = 11 });
            reloaded.Save();
            Assert.Equal(11f, Loaded().Get(5).BuyIn);

            // After ClearAndSave a later load finds nothing.
            reloaded.ClearAndSave();
            Assert.Null(Loaded().Get(6));
        }

        // With the settings as they come, a tournament's hand and then its summary fill its entry;
        // the player's net won and money invested follow from it, also from the entry the summary replaced.
        [Fact]
        public void HandThenSummaryFillTheTournamentAndItsMoney()
        {
            UseNewDatabase();
            var repository = Loaded();
            repository.ImportHand(Hand.FromHandHistory(PokerStarsParserTests.TournamentHand));
            TournamentInfo info = repository.Get(3100000001);
            // The hand gives a buy-in of 5.0, 9 players, and a tournament that is not an MTT.
            Assert.Equal((5.0, 9, false), (System.Math.Round(info.BuyIn.Value, 3), info.TotalPlayers, info.IsMtt));

            // The summary replaces the entry the hand made, and replaced receives that earlier
            // entry.
            repository.ImportTournamentSummary(TournamentSummaryParseHelper.ParseOrCatch(AutoImportTests.Summary), out TournamentInfo replaced);
            var summary = new PlayerTournamentSummary { TournamentId = 3100000001, Prize = 22 };
            // Money invested is the 5.0 buy-in of the replaced entry.
            Assert.Equal(5.0, summary.TotalMoneyInvested(replaced).Value, 3);
            // Net won is the 22 prize minus the 5.0 buy-in, which is 17.
            Assert.Equal(17.0, summary.NetWon(repository.Get(3100000001)).Value, 3);
        }

        [Fact]
        public void ClearingTheStatisticsEmptiesTheStoredTournaments()
        {
            UseNewDatabase();
            var repository = Loaded();
            repository.AddOrUpdate(new TournamentInfo { Id = 5, BuyIn = 10 });
            repository.Save();

            // After ClearAllStatistics neither this repository nor a fresh load knows id 5.
            UnbuiltHandsProvider.ClearAllStatistics();
            Assert.Null(repository.Get(5));
            Assert.Null(Loaded().Get(5));
        }
    }
}
