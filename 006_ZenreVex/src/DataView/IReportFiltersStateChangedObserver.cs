using ZenreVex.DataView.Reports;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Told by ReportFilterStateViewModel when the active report filter or the list of last
    /// filters changes (a report keeps the state and rebuilds its data).
    /// </summary>
    public interface IReportFiltersStateChangedObserver
    {
        void OnReportFiltersStateChanged(ReportFiltersStateInfo state, bool notifyObservers = true);
    }
}
