/*
 * Builds a fresh database with the tooltips and handhistories tables and points HM2Service at it.
 * Hands are inserted with timestamps, and the test checks how the service recognises the schema,
 * returns only hands added since its last call, and lists all hands from a date.
 */
using System;
using System.Linq;
using Common;
using Npgsql;
using Xunit;
using ZenreVex.Database;

namespace CalsaLia.Tests.ZenreVex.Database
{
    /// <summary>
    /// A Holdem Manager 2 database stand-in (its tooltips and handhistories tables) on the local
    /// PostgreSQL.
    /// </summary>
    [Collection(nameof(LocalPostgresCollection))]
    public class SideTrackerServiceTests : LocalPostgresTests
    {
        /// <summary>
        /// Set by NewHm2Database; Execute and AddHand need it, so NewHm2Database must run first.
        /// </summary>
        private string _database;

        private void Execute(string sql, params NpgsqlParameter[] parameters)
        {
            // Opens a connection to the test database rather than the server default.
            using (var conn = LocalServer().Open(_database))
            using (var cmd = new NpgsqlCommand(sql, conn))
            {
                cmd.Parameters.AddRange(parameters);
                cmd.ExecuteNonQuery();
            }
        }

        private void AddHand(string hh, DateTime played)
        {
            Execute("INSERT INTO handhistories (handhistory, handtimestamp) VALUES (@hh, @played)",
                new NpgsqlParameter("hh", hh), new NpgsqlParameter("played", played));
        }

        private HM2Service NewHm2Database()
        {
            _database = NewDatabaseName();
            // CREATE DATABASE runs on a default connection, because the new database doesn't exist
            // yet.
            using (var conn = LocalServer().Open())
            using (var cmd = new NpgsqlCommand($"CREATE DATABASE {_database}", conn))
                cmd.ExecuteNonQuery();
            Execute("CREATE TABLE tooltips (id serial); CREATE TABLE handhistories (handhistory_id serial PRIMARY KEY, handhistory text, handtimestamp timestamp)");
            return new HM2Service(_database, LocalServer());
        }

        [Fact]
        public void NewHandsAreThoseAddedSinceTheLastCall()
        {
            var service = NewHm2Database();
            AddHand("old hand", new DateTime(2020, 1, 1));

            // These two tables satisfy the HM2 check but not the HM1 one, which tells the two
            // services apart.
            Assert.True(service.VerifyDatabaseType(null));
            Assert.False(new HM1Service(_database, LocalServer()).VerifyDatabaseType(null));
            // "old hand" is in the table before this first call, yet nothing is returned: the
            // first call returns no hands that were already stored.
            Assert.Empty(service.GetNewHands().ToList());
            AddHand("hand 1", new DateTime(2020, 1, 2));
            AddHand("hand 2", new DateTime(2020, 1, 3));

            // Both hands come back in the order they were inserted, and a second call returns
            // none, because each call moves past what it returned.
            Assert.Equal(new[] { "hand 1", "hand 2" }, service.GetNewHands().ToList());
            Assert.Empty(service.GetNewHands().ToList());
            // The cutoff of 2 January keeps both new hands and leaves out the 1 January one.
            Assert.Equal(new[] { "hand 1", "hand 2" }, service.GetAllHands(new DateTime(2020, 1, 2)).ToList());
        }
    }
}
