namespace ZenreVex.DataView.Reports
{
    /// <summary>
    /// A report filter saved in a file (ReportFilterSaveLoad).
    /// </summary>
    public class ReportFilterFileInfo
    {
        public ReportFilter Filter { get; set; }

        /// <summary>
        /// The file's full path.
        /// </summary>
        public string FileName { get; set; }

        public ReportFilterFileInfo(ReportFilter filter, string fileName)
        {
            Filter = filter;
            FileName = fileName;
        }
    }
}
