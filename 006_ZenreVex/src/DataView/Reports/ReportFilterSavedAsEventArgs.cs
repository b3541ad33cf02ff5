namespace ZenreVex.DataView.Reports
{
    /// <summary>
    /// A report filter written to a file chosen by the user; PreviousPath is null when the filter
    /// had no file before.
    /// </summary>
    public class ReportFilterSavedAsEventArgs
    {
        public string NewPath;

        public string PreviousPath;

        public ReportFilterFileInfo ReportFilterFileInfo;
    }
}
