/*
 * Pairs a summary's parsed data with its database row id, which batch import records as built.
 */
using ZenreVex.ParseAndProcess.Entities;

namespace ZenreVex.Import
{
	public class TournamentSummaryDbData
	{
		public int IdInDatabase;
		public TournamentSummaryParseData Data;
	}
}
