/*
 * Turns hand IDs from the local handhistory table into Hand objects. ToHandsFromDatabase walks
 * many IDs through a sequential enumerator, and GetHand loads a single row.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Database
{
    public static class HandsFromDatabaseProvider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Hand> ToHandsFromDatabase(this IEnumerable<int> handIds, 
            bool processed = true, bool excludeHandsWithError = true)
        {
            // When the input is null or empty, an empty list is returned and no enumerator is
            // created.
            if (handIds == null || !handIds.Any())
            {
                return new List<Hand>();
            }

            IEnumerator<Hand> enumerator = new HandsFromDatabaseSequentialEnumerator(handIds);
            return enumerator.ToRepeatableIEnumerable().NotNull();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Hand GetHand(int idInDatabase)
        {
            // Column 0 is the ID, column 1 is cast to Rooms, and column 2 is the history text.
            // FirstOrDefault yields null when no row matches.
            var hands = "select hh_id, room_id,hh from handhistory WHERE hh_id = {0}".FormatWith(idInDatabase).
                ExecuteQuery(dr => Hand.FromDatabaseHh(dr[0].ToInt(), (Poker.Rooms)dr[1].ToInt(), dr[2].ToString()));
            return hands.FirstOrDefault();
        }
    }
}
