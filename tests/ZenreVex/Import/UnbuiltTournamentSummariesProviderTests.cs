/*
 * Checks the tournament-summary side of the build bookkeeping. Rows inserted straight into
 * tournament_summaries come back from GetUnbuiltSummaries with their serialized parse data read
 * again, ordered by database id. MarkMaxSummaryIdBuilt sets a mark, and rows at or below it drop
 * out of the unbuilt set. HasAnyBuiltSummary is checked only after IncrementSummariesBuiltCount
 * has also run.
 */
using System.Linq;
using Common;
using Npgsql;
using Xunit;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;
using CalsaLia.Tests.ZenreVex.Database;

namespace CalsaLia.Tests.ZenreVex.Import
{
    /// <summary>
    /// Which stored tournament summaries still wait to be built (local PostgreSQL).
    /// </summary>
    [Collection(nameof(LocalPostgresCollection))]
    public class UnbuiltTournamentSummariesProviderTests : LocalPostgresTests
    {
        /// <summary>
        /// The data column holds a protobuf-serialized TournamentSummaryParseData, which is how
        /// each result gets its TournamentId back.
        /// </summary>
        private static void AddSummary(long tournamentId)
        {
            var data = new TournamentSummaryParseData { TournamentId = tournamentId, Room = Rooms.PokerStars };
            "INSERT INTO tournament_summaries (tournament_id, room_id, summary, data, last_import_nmb) VALUES (@id, @room, 'text', @data, 1)"
                .ExecuteNonQuery(new NpgsqlParameter("id", tournamentId), new NpgsqlParameter("room", (short)Rooms.PokerStars),
                    new NpgsqlParameter("data", ProtoHelper.SerializeToBytes(data)));
        }

        [Fact]
        public void SummariesAboveTheBuiltMarkAreUnbuiltInIdOrder()
        {
            UseNewDatabase();
            var provider = new UnbuiltTournamentSummariesProvider();
            Assert.False(provider.HasAnyUnbuiltSummaries());

            AddSummary(100);
            AddSummary(200);
            var unbuilt = provider.GetUnbuiltSummaries().ToList();
            Assert.Equal(new long[] { 100, 200 }, unbuilt.Select(x => x.Data.TournamentId));
            // Ids rise with insert order, so marking the first id leaves exactly the second row.
            Assert.True(unbuilt[0].IdInDatabase < unbuilt[1].IdInDatabase);
            Assert.False(provider.HasAnyBuiltSummary());

            // After marking the first id and counting one summary as built, only tournament 200
            // stays unbuilt and a built summary exists.
            provider.MarkMaxSummaryIdBuilt(unbuilt[0].IdInDatabase);
            provider.IncrementSummariesBuiltCount(1);
            Assert.Equal(new long[] { 200 }, provider.GetUnbuiltSummaries().Select(x => x.Data.TournamentId));
            Assert.True(provider.HasAnyBuiltSummary());

            // The count was raised only once, yet marking the largest id leaves nothing unbuilt,
            // so unbuilt-ness follows the mark alone.
            provider.MarkMaxSummaryIdBuilt(unbuilt[1].IdInDatabase);
            Assert.False(provider.HasAnyUnbuiltSummaries());
        }
    }
}
