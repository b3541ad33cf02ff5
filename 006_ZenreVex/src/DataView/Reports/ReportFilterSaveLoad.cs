/*
 * Writes a report filter to the path stored in its file info, and reads a filter back from a path,
 * pairing it with that path.
 */
using System;
using System.IO;
using Common;

namespace ZenreVex.DataView.Reports {
    public class ReportFilterSaveLoad : IReportFilterSaveLoad {
        public void Save(ReportFilterFileInfo filter) {
            if (filter == null)
                throw new ArgumentNullException("filter");

            if (string.IsNullOrWhiteSpace(filter.FileName))
                throw new ArgumentException("ReportFilterFileInfo should have FileName until it can be saved");

            // The target folder is made to exist before the write, so a filter can be saved to a
            // directory that has not been created yet.
            DirectoryHelper.CreateIfNotExists(DirectoryHelper.GetDirectoryAbsolutePath(filter.FileName));
            new SaveLoadObjectProto().TrySaveObject(filter.FileName, filter.Filter);
        }

        public ReportFilterFileInfo Load(string path) {
            if (path == null)
                throw new ArgumentNullException("path");

            // A missing file gives null, not an exception, and a null from the loader is handled
            // the same way, so callers must check for null.
            if (!File.Exists(path))
                return null;

            var filter = new SaveLoadObjectProto().TryLoadObject<ReportFilter>(path);
            if (filter == null)
                return null;

            return new ReportFilterFileInfo(filter, path);
        }
    }
}
