/*
 * Reads new hand histories from a side tracker that stores cash and tournament hands in separate
 * tables. Because there is no single hand ID, GetNewHands is overridden and the single-ID members
 * throw NotSupportedException. Two fields remember the last seen ID per table between calls on the
 * same instance. GetNewHands is an iterator, so its queries and field updates run only while a
 * caller enumerates it. The all-hands queries return two statements, cash first and then
 * tournament.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using Common;
using Gurock.SmartInspect;
using static ZenreVex.Common.LogSessions;

namespace ZenreVex.Database
{
    public class PT4Service : SideTrackerServiceBase
    {
        /// <summary>
        /// Both start at zero, so the first full pass only records each table's current maximum and
        /// yields nothing.
        /// </summary>
        private int lastCachedHandCashId;
        private int lastCachedHandTourId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PT4Service(string databaseName, ServerConnection serverConnection) : base(databaseName, serverConnection)
        {
        }

        public override string UniqueTable => "cash_cache";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetLastHandIdInDatabase()
        {
            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IEnumerable<string> GetNewHands()
        {
            var lastHandId = GetLastHandCashId();
            // If the cached ID exceeds the current maximum by more than 50 (cached 200, current
            // 120), a warning is logged, nothing is yielded, and the cache is reset below.
            if (lastCachedHandCashId - lastHandId > 50)
            {
                AutoImport.LogErrorUnqiue("Trying to autoimport from side tracker it is importing hands", "aisidetracker", Level.Warning);
            }
            else if (lastCachedHandCashId > 0)
            {
                // Selects IDs after the cached one up to the current maximum. For example, cached
                // 100 and current 103 yields 101 to 103.
                foreach (var hand in "select history from cash_hand_histories where id_hand > {0} and id_hand <= {1}".FormatWith(lastCachedHandCashId, lastHandId)
                             .ExecuteQuery(dr => dr[0].ToString(), GetConnection()))
                {
                    yield return hand;
                }
            }
            // Reached only after every cash hand has been consumed; if the caller stops early, the
            // old value stays.
            lastCachedHandCashId = lastHandId;

            // The tournament table goes through the same steps, only after the cash part has
            // finished.
            lastHandId = GetLastHandTourId();
            if (lastCachedHandTourId - lastHandId > 50)
            {
                AutoImport.LogErrorUnqiue("Trying to autoimport from side tracker it is importing hands", "aisidetracker", Level.Warning);
            }
            else if (lastCachedHandTourId > 0)
            {
                foreach (var hand in "select history from tourney_hand_histories where id_hand > {0} and id_hand <= {1}".FormatWith(lastCachedHandTourId, lastHandId)
                             .ExecuteQuery(dr => dr[0].ToString(), GetConnection()))
                {
                    yield return hand;
                }
            }
            lastCachedHandTourId = lastHandId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string GetNewHandsQuery(int lastImportedHandId, int lastHandIdInDatabase)
        {
            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetLastHandCashId()
        {
            return "select id_hand from cash_hand_histories order by id_hand desc limit 1".ExecuteInt(GetConnection());
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetLastHandTourId()
        {
            return "select id_hand from tourney_hand_histories order by id_hand desc limit 1".ExecuteInt(GetConnection());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string GetAllHandsQuery()
        {
            // Two statements in one command: cash histories, then tournament histories.
            return @"select history from cash_hand_histories; select history from tourney_hand_histories";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string GetAllHandsQuery(DateTime minDatePlayed)
        {
            // Each statement joins histories to its summary table on id_hand to filter by
            // date_played. The date is formatted with the invariant culture.
            return @"
SELECT 
  cash_hand_histories.history
FROM 
  public.cash_hand_histories, 
  public.cash_hand_summary
WHERE 
  cash_hand_histories.id_hand = cash_hand_summary.id_hand AND
  cash_hand_summary.date_played >= timestamp '{0}';

SELECT 
  tourney_hand_histories.history
FROM 
  public.tourney_hand_histories, 
  public.tourney_hand_summary
WHERE 
  tourney_hand_histories.id_hand = tourney_hand_summary.id_hand AND
  tourney_hand_summary.date_played >= timestamp '{0}';".FormatWith(minDatePlayed.ToString(DateTimeHelper.Format_yyyy_mm_dd_H_mm_ss, CultureInfo.InvariantCulture));
        }
    }
}
