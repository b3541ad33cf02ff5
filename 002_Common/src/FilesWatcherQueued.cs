/*
 * Merges the changes of one FilesWatcher per monitored directory into a single deduplicated list
 * and, on each timer tick, hands the whole batch to FilesChanged. The list is guarded by _lockObj;
 * it is swapped for a new one under the lock and delivered after the lock is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Gurock.SmartInspect;
using Timer = System.Timers.Timer;

namespace Common
{
    public class FilesWatcherQueued : IDisposable
    {
        private readonly SessionAdvanced _logger;
        private readonly string[] _fileExtensions;
        private readonly object _lockObj;
        private readonly Timer _timer;
        /// <summary>
        /// Receives each non-empty batch; the handler can keep the list it gets, since later
        /// changes go into a fresh list.
        /// </summary>
        public Action<List<String>> FilesChanged;
        public bool Enabled
        {
            set
            {
                lock (_lockObj)
                    _fileWatchers.ForEach(x => x.Enabled = value);
            }
        }
        private List<String>      _filesChanged;
        private readonly List<FilesWatcher> _fileWatchers;

        public FilesWatcherQueued(SessionAdvanced logger, string directory, string[] fileExtensions)
        {
            _logger       = logger;
            _fileExtensions = fileExtensions;
            _lockObj      = new object();
            _fileWatchers = new List<FilesWatcher>();
            _filesChanged = new List<string>();
            AddDirectoryToMonitor(directory);

            // With this constructor batches are delivered every second; the other constructor
            // takes the interval as a parameter.
            _timer = new Timer(1000);
            _timer.Elapsed += TimerOnElapsed;
            _timer.Start();
        }
        /// <summary>
        /// Watches every given directory and hands the changed files over every intervalMs
        /// milliseconds.
        /// </summary>
        public FilesWatcherQueued(IEnumerable<string> directories, int intervalMs, SessionAdvanced logger, params string[] fileExtensions)
        {
            _logger = logger;
            _fileExtensions = fileExtensions;
            _lockObj = new object();
            _fileWatchers = new List<FilesWatcher>();
            _filesChanged = new List<string>();
            foreach (string directory in directories)
                AddDirectoryToMonitor(directory);

            _timer = new Timer(intervalMs);
            _timer.Elapsed += TimerOnElapsed;
            _timer.Start();
        }
        public void AddDirectoryToMonitor(string dir)
        {
            lock (_lockObj)
            {
                // Each directory gets its own watcher sharing this instance's logger and extension
                // list, with its FileChanged feeding the shared batch.
                var fileWatcher = new FilesWatcher(dir, _logger, _fileExtensions);
                fileWatcher.FileChanged += FileChanged;
                _fileWatchers.Add(fileWatcher);                        

                fileWatcher.Enabled = true;
            }
        }

        private void TimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            List<String> filesChanged = null;
            lock (_lockObj)
            {
                if (_filesChanged.Count > 0)
                {
                    // Swapping rather than clearing lets the handler keep the list without
                    // copying, and invoking outside the lock keeps the watchers from waiting on a
                    // slow handler.
                    filesChanged  = _filesChanged;
                    _filesChanged = new List<string>();
                }
            }

            if (filesChanged != null)
            {
                FilesChanged?.Invoke(filesChanged);
            }
        }

        public bool IsDirectoryMonitored(string dir)
        {
            lock (_lockObj)
            {
                // Exact string comparison, so "C:\data" and "C:\data\" count as different
                // directories.
                return _fileWatchers.Any(x=>x.Directory == dir);
            }

        }
        private void FileChanged(string pathChanged)
        {
            lock (_lockObj)
                if (!_filesChanged.Contains(pathChanged))
                    _filesChanged.Add(pathChanged);
        }

        public void Dispose()
        {
            _timer?.Dispose();
            _fileWatchers.ForEach(x=>x.Dispose());
        }
    }
}
