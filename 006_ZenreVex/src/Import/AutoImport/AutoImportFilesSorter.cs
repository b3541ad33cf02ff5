/*
 * Sorts import file paths so that files that are not tournament summaries come before tournament
 * summary files. Within each group, paths are in ordinal order.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;

namespace ZenreVex.Import.AutoImport
{
	public class AutoImportFilesSorter : IComparer<string>
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Compare(string x, string y)
		{
			bool xIsSummary = TournamentSummaryParseHelper.IsTournamentSummary(FileHelper.GetJustFileName(x));
			bool yIsSummary = TournamentSummaryParseHelper.IsTournamentSummary(FileHelper.GetJustFileName(y));
			// The group decides the order only when exactly one of the two files is a summary. The
			// file that is not a summary then sorts first.
			if (xIsSummary != yIsSummary)
			{
				if (!xIsSummary)
				{
					return -1;
				}
				return 1;
			}
			return string.CompareOrdinal(x, y);
		}
	}
}
