using System;
using System.Diagnostics;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Properties;

namespace ZenreVex.Import
{
    /// <summary>
    /// Progress of building the statistics: hands built of those counted beforehand, tournament
    /// summaries built, and the time since the build started. FirstItemHandled is raised once, at
    /// the first hand built.
    /// </summary>
    public class BuildStatsWorkerObserver : IProgressProvider, IEnumerationWorkerObserver<Hand>, ITournamentSummariesImportObserver, IDisposable
    {
        private readonly Stopwatch stopwatch = new Stopwatch();

        public event Action Started = delegate { };
        public event Action Completed = delegate { };
        public event Action FirstItemHandled;

        public int HandsCountToImport;
        public int HandsProcessedCount;
        public int TournamentSummariesBuilt;
        public bool IsCompleted;

        public bool PerformingProgresslessOperation { get; set; }
        public string CurrentOperationDescription { get; set; }

        public TimeSpan ElapsedTime => stopwatch.Elapsed;

        /// <summary> Hands per second since the start; zero before any time has passed. </summary>
        public double Speed
        {
            get
            {
                double seconds = stopwatch.Elapsed.TotalSeconds;
                return seconds > 0 ? HandsProcessedCount / seconds : 0;
            }
        }

        public double ProgressPercents
        {
            get
            {
                if (HandsCountToImport <= 0)
                    return IsCompleted ? 100 : 0;

                return Math.Min(100, 100d * HandsProcessedCount / HandsCountToImport);
            }
        }

        public string ProgressDetails => $"{HandsProcessedCount} {MainWindow.Hands}, {Speed.Rounded(0)} {MainWindow.HandsPerSecond}";

        public void OnItemHandled(Hand item)
        {
            if (HandsProcessedCount++ == 0)
                FirstItemHandled?.Invoke();
        }

        public void OnSummaryImported()
        {
            TournamentSummariesBuilt++;
        }

        public void OnSummariesImportCompleted()
        {
        }

        public void OnPreviewStarted()
        {
            IsCompleted = false;
            stopwatch.Reset();
        }

        public void OnStarted()
        {
            stopwatch.Start();
            Started();
        }

        public void OnPreviewStopped()
        {
        }

        public void OnStopped()
        {
            stopwatch.Stop();
        }

        public void OnCompleted()
        {
            stopwatch.Stop();
            IsCompleted = true;
            Completed();
        }

        /// <summary> Lets go of the handlers of FirstItemHandled. </summary>
        public void Dispose()
        {
            FirstItemHandled = null;
        }
    }
}
