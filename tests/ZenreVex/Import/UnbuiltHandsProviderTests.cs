/*
 * Checks how the provider decides which hand-history rows are still unbuilt. A hand counts as
 * built once its hh_id is at or below the id stored under 'hh_id_of_last_built_hand' in key_value.
 * The test writes the rows and that mark straight through SQL, then reads counts before marking,
 * after marking and after ClearAllStatistics.
 */
using System;
using Common;
using Npgsql;
using Xunit;
using ZenreVex.Import;
using ZenreVex.Poker;
using CalsaLia.Tests.ZenreVex.Database;

namespace CalsaLia.Tests.ZenreVex.Import
{
    /// <summary>
    /// Which stored hands still wait to be built, and clearing the statistics (local PostgreSQL).
    /// </summary>
    [Collection(nameof(LocalPostgresCollection))]
    public class UnbuiltHandsProviderTests : LocalPostgresTests
    {
        /// <summary>
        /// Adds one PokerStars row with placeholder text and returns max(hh_id) as the new row's
        /// id; the test relies on ids growing with each insert.
        /// </summary>
        private static int AddHand(long gameNumber, DateTime datePlayed)
        {
            "INSERT INTO handhistory (date_played, room_id, gamenumber, hh) VALUES (@date, @room, @number, 'text')"
                .ExecuteNonQuery(new NpgsqlParameter("date", datePlayed), new NpgsqlParameter("room", (short)Rooms.PokerStars),
                    new NpgsqlParameter("number", gameNumber));
            return "SELECT max(hh_id) FROM handhistory".ExecuteInt();
        }

        [Fact]
        public void HandsAboveTheLastBuiltOneAreUnbuiltAndClearingMakesAllUnbuilt()
        {
            UseNewDatabase();
            var provider = new UnbuiltHandsProvider();
            int firstId = AddHand(1, new DateTime(2020, 1, 1));
            AddHand(2, new DateTime(2020, 6, 1));

            Assert.Equal(2, provider.GetUnbuiltHandsCount());
            // The two hands, dated 1 January and 1 June, lie on either side of 1 March, so passing
            // that date cuts the count from 2 to 1.
            Assert.Equal(1, provider.GetUnbuiltHandsCount(new DateTime(2020, 3, 1)));
            Assert.False(provider.HasBuiltHands());

            "UPDATE key_value SET value = @id WHERE key = 'hh_id_of_last_built_hand'".ExecuteNonQuery(new NpgsqlParameter("id", firstId.ToString()));
            // Both the mark and the built counter are raised before HasBuiltHands is checked.
            UnbuiltHandsProvider.IncreamentBuiltHandsCount(1);
            Assert.Equal(1, provider.GetUnbuiltHandsCount());
            Assert.True(provider.HasBuiltHands());

            // After clearing, both hands are unbuilt again and nothing reads as built.
            UnbuiltHandsProvider.ClearAllStatistics();
            Assert.Equal(2, provider.GetUnbuiltHandsCount());
            Assert.False(provider.HasBuiltHands());
        }
    }
}
