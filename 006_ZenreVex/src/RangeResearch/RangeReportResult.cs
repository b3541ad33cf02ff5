namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// A built report: its header (summary, stored apart) and its data.
    /// </summary>
    public class RangeReportResult
    {
        public RangeReportResultHeader Header;

        public RangeReportResultData Data;
    }
}
