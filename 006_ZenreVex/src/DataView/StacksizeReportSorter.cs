/*
 * Orders winnings rows whose titles are stack-size ranges by each range's lower bound only, in the
 * direction set by SortDirection.
 */
using System;
using System.ComponentModel;
using Common;
using ZenreVex.Common;


namespace ZenreVex.DataView
{
	public class StacksizeReportSorter : ICustomSorter
	{
		#region Properties

		public ListSortDirection SortDirection { get; set; }

		#endregion

		#region Public Methods

		public int Compare(object x, object y)
		{
			Range a = x.Cast<WinningsReportRow>().Title.Cast<Range>();
			Range b = y.Cast<WinningsReportRow>().Title.Cast<Range>();

			if (SortDirection == ListSortDirection.Ascending)
				return a.Left.CompareTo(b.Left);

			// Descending swaps the operands of the comparison.
			return b.Left.CompareTo(a.Left);
		}

		#endregion
	}
}
