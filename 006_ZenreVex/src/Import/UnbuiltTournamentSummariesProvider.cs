using System.Collections.Generic;
using Common;
using Npgsql;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess.Entities;

namespace ZenreVex.Import
{
	/// <summary>
	/// Tournament summaries stored but not yet built into the statistics: those whose id is above
	/// the highest built one (max_imported_summary_id). The counts of stored and built summaries are
	/// kept in key_value as well.
	/// </summary>
	public class UnbuiltTournamentSummariesProvider
	{
		private const string SummariesCountKey = "tournament_summaries_count";
		private const string SummariesBuiltCountKey = "tournament_summaries_built_count";

		public bool HasAnyUnbuiltSummaries()
		{
			return "SELECT count(*) FROM tournament_summaries WHERE id > (SELECT value::integer FROM key_value WHERE key = 'max_imported_summary_id')"
				.ExecuteInt() > 0;
		}

		public bool HasAnyBuiltSummary()
		{
			return DatabaseService.GetIntValue(SummariesBuiltCountKey) > 0;
		}

		/// <summary> In ascending id order, as the built marker expects. </summary>
		public IEnumerable<TournamentSummaryDbData> GetUnbuiltSummaries()
		{
			return "SELECT id, data FROM tournament_summaries WHERE id > (SELECT value::integer FROM key_value WHERE key = 'max_imported_summary_id') ORDER BY id"
				.ExecuteQuery(r => new TournamentSummaryDbData
				{
					IdInDatabase = r.GetInt32(0),
					Data = ProtoHelper.Deserialize<TournamentSummaryParseData>((byte[])r[1])
				});
		}

		public void MarkMaxSummaryIdBuilt(int summaryId)
		{
			"UPDATE key_value SET value = @value WHERE key = @key".ExecuteNonQuery(
				new NpgsqlParameter("key", DatabaseService.MaxImportedSummaryIdKey), new NpgsqlParameter("value", summaryId.ToString()));
		}

		public void IncrementSummariesBuiltCount(int count)
		{
			DatabaseService.IncrementValue(SummariesBuiltCountKey, count);
		}

		public void IncrementSummariesCount(int count)
		{
			DatabaseService.IncrementValue(SummariesCountKey, count);
		}
	}
}
