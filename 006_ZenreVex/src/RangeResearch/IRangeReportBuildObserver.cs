/*
 * Progress callbacks for building a range report, covering the stages of finding players, saving,
 * loading data and calculating stats, with per-stat case and opportunity counts.
 */
namespace ZenreVex.RangeResearch
{
    public interface IRangeReportBuildObserver
    {
        void OnFindingPlayersStarted();

        void OnFindingPlayersCompleted();

        void OnFindingPlayerProcessed();

        void OnPlayerFound();

        void OnSavingStarted();

        void OnSavingCompleted();

        void OnLoadingDataStarted();

        void OnPlayersDataLoaded();

        void OnLoadingDataCompleted();

        void OnCalculatingStatsStarted();

        void OnCalculatingStatsCompleted();

        void OnStatCaseOppsFound(int cases, int opps);

        /// <summary>
        /// Write-only total; HandsProcessed below can also be read.
        /// </summary>
        int HandsToProcess { set; }

        int HandsProcessed { get; set; }
    }
}
