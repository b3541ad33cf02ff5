/*
 * Supplies a side tracker's table-specific SQL to SideTrackerServiceBase, keyed on handhistory_id.
 * Unlike the pokerhand_id variant, handtimestamp is read directly from handhistories, so the date
 * filter needs no join.
 */
using System;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Database
{
    public class HM2Service : SideTrackerServiceBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HM2Service(string databaseName, ServerConnection serverConnection) : base(databaseName, serverConnection)
        {
        }

        public override string UniqueTable => "tooltips";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetLastHandIdInDatabase()
        {
            // Gets the highest handhistory_id by sorting in descending order and taking one row.
            return "select handhistory_id from handhistories order by handhistory_id desc limit 1".ExecuteInt(GetConnection());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string GetNewHandsQuery(int lastImportedHandId, int lastHandIdInDatabase)
        {
            // The range excludes the first ID and includes the second. For example, 40 and 42
            // select hands 41 and 42.
            return "select handhistory from handhistories where {0} < handhistory_id  and handhistory_id <= {1}".FormatWith(lastImportedHandId, lastHandIdInDatabase);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string GetAllHandsQuery()
        {
            return "select handhistory from handhistories";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string GetAllHandsQuery(DateTime minDatePlayed)
        {
            // Keeps histories played at or after the formatted timestamp.
            return "select handhistory from handhistories where handtimestamp >= timestamp '{0}'".FormatWith(minDatePlayed.ToString(DateTimeHelper.Format_yyyy_mm_dd_H_mm_ss));
        }
    }
}
