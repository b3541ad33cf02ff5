/*
 * Supplies a side tracker's table-specific SQL to SideTrackerServiceBase so hand history text can
 * be read from that database. The hand ID is pokerhand_id in handhistories. Date filtering joins
 * pokerhands to reach handtimestamp.
 */
using System;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Database
{
    public class HM1Service : SideTrackerServiceBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HM1Service(string databaseName, ServerConnection serverConnection) : base(databaseName, serverConnection)
        {
        }

        public override string UniqueTable => "holecards";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetLastHandIdInDatabase()
        {
            // Gets the highest pokerhand_id by sorting in descending order and taking one row.
            return "select pokerhand_id from handhistories order by pokerhand_id desc limit 1".ExecuteInt(GetConnection());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string GetNewHandsQuery(int lastImportedHandId, int lastHandIdInDatabase)
        {
            // The range excludes the last imported ID and includes the newest one. For example,
            // 100 and 105 select hands 101 through 105.
            return "select handhistory from handhistories where {0} < pokerhand_id  and pokerhand_id <= {1}".FormatWith(lastImportedHandId, lastHandIdInDatabase);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string GetAllHandsQuery()
        {
            // Has no filter and returns every stored history.
            return "select handhistory from handhistories";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string GetAllHandsQuery(DateTime minDatePlayed)
        {
            // The date is formatted with the helper's pattern into a timestamp literal, and only
            // histories whose matching pokerhands row is at or after it are returned.
            return @"SELECT 
                                      handhistories.handhistory
                                    FROM 
                                      public.handhistories, 
                                      public.pokerhands
                                    WHERE 
                                      handhistories.pokerhand_id = pokerhands.pokerhand_id AND
                                      pokerhands.handtimestamp >= timestamp '{0}';".FormatWith(minDatePlayed.ToString(DateTimeHelper.Format_yyyy_mm_dd_H_mm_ss));
        }
    }
}
