using System.Collections.Generic;
using System.IO;

namespace Common
{
    public partial class FilesWatcher
    {
        /// <summary>
        /// Watches the directory and its subdirectories for files ending with one of the extensions
        /// (every file when none is given). Enabled = true starts it.
        /// </summary>
        public FilesWatcher(string directory, SessionAdvanced logger, string[] fileExtensions)
        {
            Directory = directory;
            _logger = logger;
            _fileExtensions = fileExtensions;
            _filesCache = new Dictionary<string, long>();
            _lockObj = new object();
            _watcher = new FileSystemWatcher(directory) { IncludeSubdirectories = true };
            // New, written and renamed files are reported; a deleted one only leaves the size cache.
            _watcher.Created += FileChangedHandler;
            _watcher.Changed += FileChangedHandler;
            _watcher.Renamed += FileChangedHandler;
            _watcher.Deleted += OnChanged;
            _watcher.Error += OnError;
        }
    }
}
