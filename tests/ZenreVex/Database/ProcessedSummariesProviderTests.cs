/*
 * Checks that the set of built tournament summaries held in memory is cleared when a manual import
 * starts. When the import stops, the set is rebuilt from the database. The test marks one summary
 * as built only in memory and another only in the database, so the outcome shows which source
 * fills the set after a reload.
 */
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Common;
using Npgsql;
using Xunit;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Database
{
    /// <summary>
    /// The built tournament summaries are dropped when a manual import starts and read again from
    /// the database when it stops (local PostgreSQL).
    /// </summary>
    [Collection(nameof(LocalPostgresCollection))]
    public class ProcessedSummariesProviderTests : LocalPostgresTests
    {
        [Fact]
        public void ManualImportDropsBuiltSummariesAndReloadsThemOnceStopped()
        {
            // The test begins on a database of its own, so the inserted summary is the only row
            // the reload can find.
            UseNewDatabase();
            var provider = new ProcessedSummariesProvider();
            // Id 7 is marked built in memory only; it is never written to the database.
            provider.HandleSummaryAutoimported(7);
            Assert.True(provider.IsSummaryBuilt(7));

            // A null payload is enough; only the event's arrival matters here.
            Workflow.EventAggregator.GetEvent<ManualImportStarted>().Publish(null);
            Assert.False(provider.IsSummaryBuilt(7));

            var data = new TournamentSummaryParseData { TournamentId = 100, Room = Rooms.PokerStars };
            "INSERT INTO tournament_summaries (tournament_id, room_id, summary, data, last_import_nmb) VALUES (@id, @room, 'text', @data, 1)"
                .ExecuteNonQuery(new NpgsqlParameter("id", 100L), new NpgsqlParameter("room", (short)Rooms.PokerStars),
                    new NpgsqlParameter("data", ProtoHelper.SerializeToBytes(data)));
            var summaries = new UnbuiltTournamentSummariesProvider();
            // The inserted row is marked built in the database, yet the provider still answers
            // false, because it reads the database only on the stop event.
            summaries.MarkMaxSummaryIdBuilt(summaries.GetUnbuiltSummaries().Single().IdInDatabase);
            Assert.False(provider.IsSummaryBuilt(100));

            // The reload runs on a background task.
            Workflow.EventAggregator.GetEvent<ManualImportStopped>().Publish(null);
            // Polls every 50 ms for up to 10 seconds, so a slow reload fails the assertion instead
            // of hanging the test.
            var sw = Stopwatch.StartNew();
            while (!provider.IsSummaryBuilt(100) && sw.ElapsedMilliseconds < 10000)
                Thread.Sleep(50);
            Assert.True(provider.IsSummaryBuilt(100));
            // The reload replaces the set with what the database holds, so 7, known only from
            // memory, is gone.
            Assert.False(provider.IsSummaryBuilt(7));
        }
    }
}
