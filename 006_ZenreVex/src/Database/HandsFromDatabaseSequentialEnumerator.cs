/*
 * Walks a sequence of hand ids and, for each nonzero id, queries the handhistory table for that
 * row and exposes the built Hand as Current. MoveNext skips zero ids, and when a query throws, it
 * logs the exception and moves on to the next id. Reset restarts from a fresh enumerator over the
 * same sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    public class HandsFromDatabaseSequentialEnumerator : IEnumerator<Hand>
    {
        private readonly IEnumerable<int> _handsIds;
        /// <summary>
        /// Not readonly because Reset replaces it with a new enumerator from _handsIds.
        /// </summary>
        private IEnumerator<int> _enumerator;
        private Hand _hand;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandsFromDatabaseSequentialEnumerator(IEnumerable<int> handsIds)
        {
            _enumerator = handsIds.GetEnumerator();
            _handsIds = handsIds;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MoveNext()
        {
            while (_enumerator.MoveNext())
            {
                int id = _enumerator.Current;
                // Zero ids are passed over without running a query.
                if (id != 0)
                {
                    try
                    {
                        // FirstOrDefault leaves Current null when no row matches, yet MoveNext
                        // still reports true for that id.
                        _hand = ("select hh_id, room_id,hh from handhistory WHERE hh_id = " + id).ExecuteQuery(dr =>
                                Hand.FromDatabaseHh(dr[0].ToInt(), (Rooms) dr[1].ToInt(), dr[2].ToString(), null,
                                    null)).FirstOrDefault();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        LogSessions.Database.LogExceptionUnique("In HandsFromDatabaseSequentialEnumerator.MoveNext",
                            ex);
                    }
                }
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            _enumerator = _handsIds.GetEnumerator();
            // Dispose is empty, so Reset only swaps the id enumerator; Current keeps the last hand
            // until the next successful MoveNext.
            Dispose();
        }

        public Hand Current => _hand;

        object IEnumerator.Current => Current;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }
    }
}
