/*
 * Orders report rows by their Title cast to an int, falling back to descending order for any
 * direction other than Ascending.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Common;
using System.ComponentModel;

namespace ZenreVex.DataView
{
	public class FishCountReportSorter : ICustomSorter
	{
		public int Compare(object x, object y)
		{
			int col1 = ObjectExtensions.Cast<int>(ObjectExtensions.Cast<WinningsReportRow>(x).Title);
			int col2 = ObjectExtensions.Cast<int>(ObjectExtensions.Cast<WinningsReportRow>(y).Title);
			// Any direction except Ascending swaps the operands, so titles 3 and 5 compare as
			// 5.CompareTo(3) and 5 sorts first.
			if (SortDirection != ListSortDirection.Ascending)
			{
				return col2.CompareTo(col1);
			}
			else
			{
				return col1.CompareTo(col2);
			}
		}

		private ListSortDirection sortDirection;
		public ListSortDirection SortDirection 
		{
			get
			{
				return sortDirection;
			}

			set
			{
				sortDirection = value;
			}
		 }
	}
}
