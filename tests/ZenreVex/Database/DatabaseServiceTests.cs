using System;
using Common;
using Npgsql;
using Xunit;
using ZenreVex.Database;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Database
{
    [Collection(nameof(LocalPostgresCollection))]
    public class DatabaseServiceTests : LocalPostgresTests
    {
        /// <summary>
        /// What DatabaseLoader.LoadAsync checks before it keeps a custom server
        /// (TryConnect() && VerifyDatabase()), then the rest of Loader.LoadAsync's database part.
        /// </summary>
        [Fact]
        public void CustomServerWithBuiltDatabasePassesTheLoadersCheck()
        {
            var name = UseNewDatabase();

            Assert.True(DatabaseService.TryConnect() && DatabaseService.VerifyDatabase());
            foreach (var table in new[] { "handhistory", "player_pdi", "key_value", "players", "imported_files" })
                Assert.True(PgDatabaseHelper.TableExists(table, name, LocalServer()), table);

            DatabaseService.UpdateDatabase();
            Assert.Contains("PostgreSQL", PgDatabaseHelper.GetVersion());
        }

        /// <summary>
        /// A custom server is given up (for the bundled one) when it can't be reached, and when its
        /// database is missing: LoadAsync never creates a custom server's database.
        /// </summary>
        [Fact]
        public void CustomServerFailsTheLoadersCheckWhenUnreachableOrWithoutDatabase()
        {
            ConfigDbServer.I.SetCustomServer(LocalServer(1), NewDatabaseName());
            Assert.False(DatabaseService.TryConnect());

            ConfigDbServer.I.SetCustomServer(LocalServer(), NewDatabaseName());
            Assert.True(DatabaseService.TryConnect());
            Assert.False(DatabaseService.VerifyDatabase());
        }

        /// <summary>
        /// Loader drops a local database that exists but is not built; IsBuilt leaves a pooled
        /// connection to it open, which must not stop the drop.
        /// </summary>
        [Fact]
        public void UnbuiltDatabaseIsNotBuiltAndCanBeDropped()
        {
            var name = NewDatabaseName();
            using (var conn = LocalServer().Open())
            using (var cmd = new NpgsqlCommand($"CREATE DATABASE {name}", conn))
                cmd.ExecuteNonQuery();

            Assert.True(PgDatabaseHelper.DatabaseExists(name, LocalServer()));
            Assert.False(DatabaseService.IsBuilt(LocalServer(), name));

            PgDatabaseHelper.DropDatabase(LocalServer(), name);

            Assert.False(PgDatabaseHelper.DatabaseExists(name, LocalServer()));
        }

        [Fact]
        public void KeyValueCountersFlagsAndDatesOfTheDatabase()
        {
            UseNewDatabase();

            Assert.True(DatabaseService.IsDatabaseEmpty());
            DatabaseService.IncrementValue(DatabaseService.BuiltHandsCountKey, 5);
            DatabaseService.IncrementValue(DatabaseService.BuiltHandsCountKey, 2);
            Assert.Equal(7, DatabaseService.GetBuiltHandsCount());

            // Before any import the dates are the sentinels AutoImportHelper compares against.
            Assert.Equal(DateTime.MinValue, DatabaseService.MaxDatePlayed);
            Assert.Equal(DateTime.MaxValue, DatabaseService.MinDatePlayed);
            var played = new DateTime(2020, 5, 17, 21, 4, 9);
            DatabaseService.MaxDatePlayed = played;
            Assert.Equal(played, DatabaseService.MaxDatePlayed);

            DatabaseService.IsHandHistoryConstistent = false;
            Assert.False(DatabaseService.IsHandHistoryConstistent);
            Assert.True(DatabaseService.IsPlayersPdiConsistent);
        }

        /// <summary>
        /// Auto import skips hands already stored for the same room.
        /// </summary>
        [Fact]
        public void DatabaseContainsHandOfTheSameRoomOnly()
        {
            UseNewDatabase();
            "INSERT INTO handhistory (room_id, gamenumber, hh) VALUES (@room, 1234567890123, 'hh')".ExecuteNonQuery(new NpgsqlParameter("room", (short)Rooms.Baazi));

            Assert.True(DatabaseService.DatabaseContainsHand(1234567890123, Rooms.Baazi));
            Assert.False(DatabaseService.DatabaseContainsHand(1234567890123, Rooms.CheckRaise));
            Assert.False(DatabaseService.IsDatabaseEmpty());
        }

        /// <summary>
        /// Range research reports are kept as large objects by their oid.
        /// </summary>
        [Fact]
        public void LargeObjectRoundTripAndDelete()
        {
            UseNewDatabase();

            uint oid = PgDatabaseHelper.SerializeLargeObect(LocalServer(7));
            Assert.Equal(7, PgDatabaseHelper.DeserializeLargeObject<ServerConnection>(oid).Port);

            PgDatabaseHelper.DeleteLargeObject(oid);
            Assert.ThrowsAny<Exception>(() => PgDatabaseHelper.DeserializeLargeObject<ServerConnection>(oid));
        }
    }
}
