/*
 * Groups tournaments by a TournamentType built from their TournamentInfo, and orders report rows
 * by that type. The sorter accepts TournamentWinningsRow rows, whose Title holds the type, and
 * LastTournamentsReportRow rows, which carry it in Type.
 */
#region

using System.Runtime.CompilerServices;

using Common;

using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

using System.ComponentModel;
using ReportRow = ZenreVex.DataView.TournamentWinningsRow;

#endregion

namespace ZenreVex.DataView
{
    public class TournamentTypeReportGroupPolicy : ITournamentSummaryGroupPolicy
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetGroup(PlayerTournamentSummary summary, TournamentInfo tournamentInfo)
        {
            return TournamentType.FromTournamentInfo(tournamentInfo);
        }
    }

    public class TournamentTypeSorter : ICustomSorter
    {
        public ListSortDirection SortDirection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Compare(object x, object y)
        {
            // Any object that is not a TournamentWinningsRow is treated as a
            // LastTournamentsReportRow. For other types the as-cast yields null, and reading Type
            // then throws.
            var item1 = x is ReportRow ? x.Cast<ReportRow>().Title.Cast<TournamentType>() : (x as LastTournamentsReportRow).Type;
            var item2 = y is ReportRow ? y.Cast<ReportRow>().Title.Cast<TournamentType>() : (y as LastTournamentsReportRow).Type;

            // Descending order swaps the operands instead of negating the result.
            return SortDirection == ListSortDirection.Ascending
                        ? item1.CompareTo(item2)
                        : item2.CompareTo(item1);
        }
    }
}
