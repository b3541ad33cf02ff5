namespace ZenreVex.Import
{
	/// <summary>
	/// Told of each tournament summary built into the statistics, and of the end of the batch.
	/// </summary>
	public interface ITournamentSummariesImportObserver
	{
		void OnSummaryImported();

		void OnSummariesImportCompleted();
	}
}
