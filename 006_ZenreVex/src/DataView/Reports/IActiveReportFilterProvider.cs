namespace ZenreVex.DataView.Reports
{
    /// <summary>
    /// The filter a report uses now and the file it was loaded from (null for a custom filter).
    /// </summary>
    public interface IActiveReportFilterProvider
    {
        ReportFilter ActiveFilter { get; }

        string ActiveFilterFilePath { get; }
    }
}
