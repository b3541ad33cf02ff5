using System.Collections.Generic;
using Common;

namespace ZenreVex.DataView.Reports
{
    /// <summary>
    /// The report filter files in use, one ReportFilterFileInfo per path: a file read once is
    /// handed out as the same instance, so the reports can compare filters by reference.
    /// </summary>
    public class ReportFilterFileInfoRepository
    {
        private readonly IReportFilterSaveLoad _saveLoad;
        private readonly Dictionary<string, ReportFilterFileInfo> _files = new Dictionary<string, ReportFilterFileInfo>();

        public ReportFilterFileInfoRepository(IReportFilterSaveLoad saveLoad)
        {
            _saveLoad = saveLoad;
        }

        /// <summary>
        /// The filter file at the path, read on first use; null when it can't be read.
        /// </summary>
        public ReportFilterFileInfo Get(string path)
        {
            if (_files.TryGetValue(path, out var info))
                return info;

            info = _saveLoad.Load(path);
            if (info != null)
                _files[path] = info;

            return info;
        }

        /// <summary>
        /// Writes a copy of the filter to the path and returns the path's entry holding it.
        /// </summary>
        public ReportFilterFileInfo Save(string path, ReportFilter filter)
        {
            var copy = filter.CloneByProto();

            if (_files.TryGetValue(path, out var info))
                info.Filter = copy;
            else
                _files[path] = info = new ReportFilterFileInfo(copy, path);

            _saveLoad.Save(info);
            return info;
        }
    }
}
