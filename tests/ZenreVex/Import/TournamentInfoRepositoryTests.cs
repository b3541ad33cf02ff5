using Xunit;
using ZenreVex.Database;
using ZenreVex.Poker;
using CalsaLia.Tests.ZenreVex.Database;

namespace CalsaLia.Tests.ZenreVex.Import
{
    /// <summary>
    /// The tournaments kept as one large object of the program's database (local PostgreSQL).
    /// </summary>
    [Collection(nameof(LocalPostgresCollection))]
    public class TournamentInfoRepositoryTests : LocalPostgresTests
    {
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
            LargeObjectsTableHelper.CreateTableIfNotExists();

            var repository = Loaded();
            Assert.Null(repository.Get(5));
            repository.AddOrUpdate(new TournamentInfo { Id = 5, BuyIn = 10, Room = Rooms.PokerStars });
            repository.AddOrUpdate(new TournamentInfo { Id = 6, BuyIn = 20 });
            repository.Save();

            var reloaded = Loaded();
            Assert.Equal(10f, reloaded.Get(5).BuyIn);
            Assert.Equal(Rooms.PokerStars, reloaded.Get(5).Room);
            Assert.Equal(20f, reloaded.Get(6).BuyIn);

            reloaded.AddOrUpdate(new TournamentInfo { Id = 5, BuyIn = 11 });
            reloaded.Save();
            Assert.Equal(11f, Loaded().Get(5).BuyIn);

            reloaded.ClearAndSave();
            Assert.Null(Loaded().Get(6));
        }
    }
}
