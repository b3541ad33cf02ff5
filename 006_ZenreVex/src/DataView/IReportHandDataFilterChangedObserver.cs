namespace ZenreVex.DataView
{
    /// <summary>
    /// Told by ReportHandDataFilterViewModel when the hand part of a report filter changes.
    /// </summary>
    public interface IReportHandDataFilterChangedObserver
    {
        void OnReportHandDataFilterChanged(ReportHandDataFilter filter);
    }
}
