namespace ZenreVex.DataView.Reports
{
    /// <summary>
    /// Writes a report filter to its file and reads one back (null when there is none).
    /// </summary>
    public interface IReportFilterSaveLoad
    {
        void Save(ReportFilterFileInfo filter);

        ReportFilterFileInfo Load(string path);
    }
}
