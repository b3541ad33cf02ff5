/*
 * Orders winnings rows whose titles are game types by big-blind amount, then table size, then the
 * no-limit, pot-limit, limit, zoom and cap flags in that order, stopping at the first difference.
 */
using System.ComponentModel;
using System.Linq;
using Common;
using ZenreVex.Common;


namespace ZenreVex.DataView
{
	public class ResultsReportSorter : ICustomSorter
	{
		#region Properties

		public ListSortDirection SortDirection { get; set; }

		#endregion

		#region Public Methods

		public int Compare(object x, object y)
		{
            ReportGameType a = x.Cast<WinningsReportRow>().Title.Cast<ReportGameType>();
            ReportGameType b = y.Cast<WinningsReportRow>().Title.Cast<ReportGameType>();
            // Example: for BBAmount 2 against 1, ascending returns 1 and descending returns -1.
            // When ascending, a row with a flag set sorts after a row without it.
            int sortDirection = SortDirection == ListSortDirection.Ascending ? 1 : -1;

			if (a.BBAmount != b.BBAmount) 
				return a.BBAmount > b.BBAmount ? sortDirection : -sortDirection;

            if (a.TableSize != b.TableSize) 
				return a.TableSize > b.TableSize ? sortDirection : -sortDirection;

            if (a.IsNoLimit != b.IsNoLimit) 
				return a.IsNoLimit ? sortDirection : -sortDirection;

			if (a.IsPotLimit != b.IsPotLimit) 
				return a.IsPotLimit ? sortDirection : -sortDirection;

            if (a.IsLimit != b.IsLimit) 
				return a.IsLimit ? sortDirection : -sortDirection;

			if (a.IsZoom != b.IsZoom)
				return a.IsZoom ? sortDirection : -sortDirection;

			if (a.IsCap != b.IsCap)
				return a.IsCap ? sortDirection : -sortDirection;

            return 0;
        }

		#endregion
	}
}
