/*
 * Holds one row of a winnings report: a title of any type, the row's WinningsData totals, and the
 * hands the row covers. It has no logic, so nothing here keeps the totals in step with the hand
 * list; whoever fills the row must keep them consistent.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.DataModel;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
	public class WinningsReportRow
	{
		public object Title
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _title;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _title = value;
		}
		private object _title;

		public WinningsData WinningsData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _winningsData;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _winningsData = value;
		}
		private WinningsData _winningsData;

		public List<ReportHandData> ReportHandDatas
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _reportHandDatas;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _reportHandDatas = value;
		}
		private List<ReportHandData> _reportHandDatas;
	}
}
