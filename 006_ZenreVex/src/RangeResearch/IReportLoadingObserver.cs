/*
 * Receives a callback as each player's data is loaded for a report.
 */
namespace ZenreVex.RangeResearch
{
    public interface IReportLoadingObserver
    {
        void OnPlayerDataLoaded();
    }
}
