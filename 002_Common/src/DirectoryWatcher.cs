using System;
using System.IO;

namespace Common
{
    /// <summary>
    /// Watches a directory for changes.
    /// </summary>
    public partial class DirectoryWatcher: IDisposable
    {
        private FileSystemWatcher _watcher;

        #region Start etc.

        /// <summary>
        /// Creates new instance and also call <see cref="Start"/> before returning.
        /// </summary>
        public static DirectoryWatcher StartNew(string dirPath, string filesFilter = "*.*")
        {
            // Start returns this instance, so the new watcher comes back already raising events.
            return new DirectoryWatcher(dirPath, filesFilter).Start();
        }

        /// <summary>
        /// Starts watching the directory.
        /// </summary>
        public DirectoryWatcher Start()
        {
            _watcher.EnableRaisingEvents = true;
            return this;
        }

        /// <summary>
        /// Stops watching the directory.
        /// </summary>
        public DirectoryWatcher Stop()
        {
            _watcher.EnableRaisingEvents = false;
            return this;
        }

        #endregion

        #region Notifications

        /// <summary>
        /// Raised when a directory event occur (e.g. when any file is created,
        /// renamed, modified and so). The event handler gets this instance and
        /// the event arguments.
        /// </summary>
        public Action<DirectoryWatcher, FileSystemEventArgs> Changed;

        /// <summary>
        /// Runs on a FileSystemWatcher thread-pool thread, so handlers of Changed must be thread
        /// safe.
        /// </summary>
        private void OnDirChanged(object sender, FileSystemEventArgs e)
        {
            Changed?.Invoke(this, e);
        }

        #endregion

        #region Dispose and etc.

        public void Dispose()
        {
            // Changed stays assigned after disposal; only the underlying watcher is released.
            _watcher?.Dispose();
        }

        #endregion
    }
}
