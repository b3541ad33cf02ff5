using System.IO;

namespace Common
{
    public partial class DirectoryWatcher
    {
        /// <summary>
        /// Watches the files matching the filter in the directory; Start makes it raise Changed.
        /// </summary>
        public DirectoryWatcher(string dirPath, string filesFilter = "*.*")
        {
            _watcher = new FileSystemWatcher(dirPath, filesFilter);
            _watcher.Created += OnDirChanged;
            _watcher.Changed += OnDirChanged;
            _watcher.Deleted += OnDirChanged;
            _watcher.Renamed += OnDirChanged;
        }
    }
}
