/*
 * Reports changed files under a directory to FileChanged subscribers from two sources: watcher
 * events filtered by extension suffix, and an optional timer that rescans the whole tree and
 * compares each file's size with _filesCache. Watcher handlers drop a path's cache entry, so the
 * next scan re-records its size instead of reporting it again. All handlers and scans serialize on
 * _lockObj.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gurock.SmartInspect;
using Timer = System.Timers.Timer;
using System.Timers;

namespace Common
{
    public partial class FilesWatcher : IDisposable
    {
        private readonly SessionAdvanced _logger;
        public string Directory { get; private set; }
        private readonly string[] _fileExtensions;
        private readonly FileSystemWatcher _watcher;
        /// <summary>
        /// Maps each full file path to the size in bytes seen at the last timer scan; a path with
        /// no entry is recorded silently on the next scan.
        /// </summary>
        public Dictionary<string, long> _filesCache;
        private Timer _scanTimer;
        public int ScanFilesIntervalMs;
        public bool EnableScanByTimer;
        private Action<string> _onFileChanged;
        private object _lockObj;

        /// <summary>
        /// Adds and removes with a compare-and-swap loop: if another thread replaced the delegate
        /// between the read and the swap, CompareExchange returns the newer value and the combine
        /// is retried on it, so no concurrent subscription is lost.
        /// </summary>
        public event Action<string> FileChanged
        {
            add
            {
                Action<string> current = _onFileChanged;
                Action<string> onFileChanged;
                do
                {
                    onFileChanged = current;
                    Action<string> newOnFileChanged = (Action<string>) Delegate.Combine(onFileChanged, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _onFileChanged, newOnFileChanged, onFileChanged);
                } while (current != onFileChanged);
            }
            remove
            {
                Action<string> current = _onFileChanged;
                Action<string> onFileChanged;
                do
                {
                    onFileChanged = current;
                    Action<string> newOnFileChanged = (Action<string>) Delegate.Remove(onFileChanged, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _onFileChanged, newOnFileChanged, onFileChanged);
                } while (current != onFileChanged);
            }
        }
        /// <summary>
        /// Write-only; ScanFilesIntervalMs and EnableScanByTimer must be set before it, because the
        /// timer is built here with that interval and the flag is read at this moment and again on
        /// each tick.
        /// </summary>
        public bool Enabled
        {
            set
            {
                _watcher.EnableRaisingEvents = value;

                // Any earlier timer is released first, so at most one timer runs at a time and
                // setting false stops scanning by timer.
                _scanTimer?.Dispose();
                _scanTimer = null;
                if (value && EnableScanByTimer)
                {
                    _scanTimer = new Timer(ScanFilesIntervalMs);
                    _scanTimer.Elapsed += OnScanTimerEllapsed;
                    _scanTimer.Start();
                }
            }
        }
        private void FileChangedHandler(object sender, FileSystemEventArgs e)
        {
            lock (_lockObj)
            {
                // An empty extension list accepts every path; otherwise the full path must end
                // with one of the entries, compared case-sensitively, so ".txt" does not match
                // "A.TXT".
                if (_fileExtensions.Length == 0 || _fileExtensions.Any(x => e.FullPath.EndsWith(x)))
                {
                    _onFileChanged?.Invoke(e.FullPath);
                    _filesCache.RemoveIfExists(e.FullPath);
                }
            }
        }
        private void OnChanged(object sender, FileSystemEventArgs e)
        {
            lock (_lockObj)
                _filesCache.RemoveIfExists(e.FullPath);
        }
        private void OnScanTimerEllapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            // Rechecked on each tick, so clearing the flag silences scans even while a timer is
            // still running.
            if (!EnableScanByTimer)
                return;

            lock (_lockObj)
            {
                var files = _fileExtensions.Length != 0
                    ? System.IO.Directory.GetFiles(Directory, "*", SearchOption.AllDirectories).Where(FileNameMatchesFilter)
                    : System.IO.Directory.GetFiles(Directory, "*", SearchOption.AllDirectories);

                // Example: a.log cached at 100 bytes and now 120 is reported and updated to 120; a
                // new b.log is only cached; a file whose content changes while its size stays the
                // same is not reported by the scan.
                foreach (var f in files)
                {
                    try
                    {
                        // A file deleted or locked between listing and reading throws here; the
                        // exception is logged and the loop moves on to the next file.
                        var size = new FileInfo(f).Length;
                        if (_filesCache.TryGetValue(f, out var previousSize))
                        {
                            if (!Equals(previousSize, size))
                            {
                                _onFileChanged?.Invoke(f);
                                _filesCache[f] = size;
                            }
                        }
                        else
                            _filesCache.Add(f, size);
                    }
                    catch (Exception ex)
                    {
                        _logger?.LogExceptionUnique("in FilesWatcher.OnScanTimerEllapsed", ex, null, Level.Warning);
                    }

                }
            }
        }

        public void Dispose()
        {
            _watcher?.Dispose();
            _scanTimer?.Dispose();
        }

        private void OnError(object sender, ErrorEventArgs e)
        {
            _logger?.LogErrorUnqiue($"Error on FilesWatcher.OnChanged: \n{e.GetException()}", null, Level.Warning);
        }

        private bool FileNameMatchesFilter(string a)
        {
            return _fileExtensions.Any(a.EndsWith);
        }
    }
}
