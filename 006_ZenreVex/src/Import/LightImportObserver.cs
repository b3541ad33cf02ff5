/*
 * Tracks a light import for a progress display. Callers update the counters and call the On*
 * methods in order: OnPreviewStarted to reset, OnStarted to start the clock and raise Started,
 * OnOperationChanged as the current work changes, and OnCompleted to stop. ProgressPercents,
 * ProgressDetails and Speed are recomputed on each read from the counters and the stopwatch.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Properties;

namespace ZenreVex.Import
{
    /// <summary>
    /// Progress of a light import (hand histories loaded into the database): files and hands
    /// handled, duplicates met, and the time since the import started.
    /// </summary>
    public class LightImportObserver : IProgressProvider
    {
        /// <summary>
        /// Runs only between OnStarted and OnCompleted; OnPreviewStarted zeroes it. ElapsedTime and
        /// Speed read it.
        /// </summary>
        private readonly Stopwatch stopwatch = new Stopwatch();

        /// <summary>
        /// Empty delegates let the On* methods invoke these events without a null check.
        /// </summary>
        public event Action Started = delegate { };
        public event Action Completed = delegate { };
        public event Action CurrentOperationChanged = delegate { };

        public int FilesToImportCount { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// Plain public fields, so changing them raises no notification.
        /// </summary>
        public int FilesProcessedCount;
        public int HandsProcessedCount;
        public int DuplicatesCount;
        public bool IsCompleted;

        public bool PerformingProgresslessOperation { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string CurrentOperationDescription { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public TimeSpan ElapsedTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return stopwatch.Elapsed; }
        }

        /// <summary>
        /// Hands per second since the start; zero before any time has passed.
        /// </summary>
        public double Speed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                double seconds = stopwatch.Elapsed.TotalSeconds;
                // Example: 1200 hands after 4 seconds gives 300.
                return seconds > 0 ? HandsProcessedCount / seconds : 0;
            }
        }

        public virtual double ProgressPercents
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // With no file count, progress is all or nothing: 100 after OnCompleted and 0
                // before it.
                if (FilesToImportCount <= 0)
                    return IsCompleted ? 100 : 0;

                // Example: 3 of 12 files gives 25. The 100d literal forces floating point, so 1 of
                // 3 gives 33.33 rather than 0.
                return 100d * FilesProcessedCount / FilesToImportCount;
            }
        }

        public virtual string ProgressDetails
        {
            // The duplicates part is appended only when there is at least one duplicate; otherwise
            // the null adds nothing to the string. Speed is shown through Rounded(0).
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return $"{HandsProcessedCount} {MainWindow.Hands}, {Speed.Rounded(0)} {MainWindow.HandsPerSecond}{(DuplicatesCount > 0 ? $", {DuplicatesCount} {MainWindow.Duplicates}" : null)}"; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnPreviewStarted()
        {
            // Clears the completed flag and the clock before a new run, so no stale 100 percent or
            // elapsed time shows. The counters are not reset here.
            IsCompleted = false;
            stopwatch.Reset();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnStarted()
        {
            stopwatch.Start();
            Started();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnOperationChanged()
        {
            CurrentOperationChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnCompleted()
        {
            // The clock stops before IsCompleted is set and Completed fires, so handlers read the
            // final elapsed time and Speed.
            stopwatch.Stop();
            IsCompleted = true;
            Completed();
        }
    }
}
