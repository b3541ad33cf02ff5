/*
 * Checks ReplayerHandsCollection's table filter. Item builds list entries that carry only a game
 * number, a table name and the room. ApplyFilter and ClearFilter are waited on, so the collection
 * can be read right after each call.
 */
using System.Linq;
using Xunit;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer;

namespace CalsaLia.Tests.ZenreVex.Replayer
{
    public class ReplayerHandsCollectionTests
    {
        private static ReplayerHandListItemViewModel Item(long gameNumber, string table)
            => new ReplayerHandListItemViewModel { Model = new ReplayerHandListItem { Hand = new Hand { GameNumber = gameNumber, TableName = table, Room = Rooms.PokerStars } } };

        // Filtering by table keeps the hands of that table; clearing shows all again, except a
        // hand removed while the filter was on.
        [Fact]
        public void TableFilterKeepsTableAndClearRestoresAllButRemoved()
        {
            var hands = new ReplayerHandsCollection { Item(1, "T1"), Item(2, "T2"), Item(3, "T1") };

            hands.ApplyFilter(new ReplayerHandListFilter { FilterByTable = true, TableFilterHand = hands[0].Model.Hand }).Wait();
            Assert.Equal(new long[] { 1, 3 }, hands.Select(x => x.Model.Hand.GameNumber));

            // Removes hand 3, the second visible item under the filter, so it stays gone after
            // ClearFilter.
            hands.RemoveAt(1);
            hands.ClearFilter().Wait();
            Assert.Equal(new long[] { 1, 2 }, hands.Select(x => x.Model.Hand.GameNumber));
        }
    }
}
