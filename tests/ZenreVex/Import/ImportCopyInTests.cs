/*
 * Checks the COPY writers for light hands and tournament summaries against a new database, and how
 * stored rows are found again. Hands are found by game number and room, summaries by tournament id
 * and room, and unbuilt hands against the last built id.
 */
using System;
using System.Text;
using Common;
using Xunit;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;
using CalsaLia.Tests.ZenreVex.Database;

namespace CalsaLia.Tests.ZenreVex.Import
{
    /// <summary>
    /// Hands and tournament summaries written by COPY, found again as duplicates (local PostgreSQL).
    /// </summary>
    [Collection(nameof(LocalPostgresCollection))]
    public class ImportCopyInTests : LocalPostgresTests
    {
        [Fact]
        public void LightHandsAreStoredAndFoundForTheirRoomOnly()
        {
            UseNewDatabase();
            // The number given to the writer is stored as the hands' last_import_nmb. The checks
            // run only after the writer is disposed.
            using (var writer = new SaveHandLightServiceCopyIn(7))
            {
                writer.Write(new HandLightParseResult { HH = new StringBuilder("hh 1"), Room = Rooms.PokerStars, GameNumber = 11, DatePlayed = new DateTime(2021, 3, 4) });
                writer.Write(new HandLightParseResult { HH = new StringBuilder("hh 2"), Room = Rooms.Winamax, GameNumber = 12 });
            }

            // Game number 11 exists only for PokerStars, so the room is part of the lookup.
            Assert.True(DatabaseService.DatabaseContainsHand(11, Rooms.PokerStars));
            Assert.False(DatabaseService.DatabaseContainsHand(11, Rooms.Winamax));
            Assert.True(DatabaseService.DatabaseContainsHand(12, Rooms.Winamax));
            Assert.Equal(7, "SELECT last_import_nmb FROM handhistory WHERE gamenumber = 11".ExecuteInt());
        }

        [Fact]
        public void SummaryIsImportedForItsRoomOnly()
        {
            UseNewDatabase();
            var summary = new TournamentSummaryParseData { TournamentId = 555, Room = Rooms.Pacific };
            using (var writer = new SaveTournamentSummaryCopyIn(3))
                writer.Write(new TournamentSummarySaveData(summary, "summary\r\ntext"));

            var duplicates = new TournamentSummaryDuplicatesService();
            Assert.True(duplicates.IsImported(555, Rooms.Pacific));
            // The same tournament id under another room is not imported.
            Assert.False(duplicates.IsImported(555, Rooms.PokerStars));
        }

        [Fact]
        public void HandsUpToTheLastBuiltIdCountAsBuilt()
        {
            UseNewDatabase();
            using (var writer = new SaveHandLightServiceCopyIn(1))
            {
                writer.Write(new HandLightParseResult { HH = new StringBuilder("a"), Room = Rooms.PokerStars, GameNumber = 1 });
                writer.Write(new HandLightParseResult { HH = new StringBuilder("b"), Room = Rooms.PokerStars, GameNumber = 2 });
            }
            var provider = new UnbuiltHandsProvider();
            // Both hands are unbuilt before any last built id is set.
            Assert.Equal(2, provider.GetUnbuiltHandsCount());

            // With the last built id set to the lowest hh_id, only the hand above it is left
            // unbuilt.
            UnbuiltHandsProvider.SetLastBuiltHandId("SELECT min(hh_id) FROM handhistory".ExecuteInt());
            Assert.Equal(1, provider.GetUnbuiltHandsCount());
        }
    }
}
