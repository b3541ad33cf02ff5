/*
 * Tracks one build-stats worker's state for a controller and counts its progress. The worker's
 * observer callbacks set IsWorking, IsStopping and IsSavingPlayers. Start, stop and completion are
 * forwarded to the controller along with this instance, so the controller can tell which worker
 * reported. Handled hands and hands with errors are counted in public fields, and the time spent
 * saving the players cache is measured with SavingPlayersClock and logged.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Config;
using Hand = ZenreVex.ParseAndProcess.Hand;

namespace ZenreVex.Import
{
    public class BuildStatsWorkerPararrelObserver : IBuildStatsWorkerObserver, IEnumerationWorkerObserver<Hand>, IWorkerObserver
    {
        /// <summary>
        /// Must be set before OnStarted, OnPreviewStopped, OnStopped or OnCompleted run, since they
        /// call it without a null check.
        /// </summary>
        private BuildStatsWorkerObserversController controller;

        public bool IsWorking;
        public bool IsStopping;
        public bool IsSavingPlayers;

        public int ErrorsCount;
        public int HandsProcessedCount;

        public Stopwatch SavingPlayersClock;

        public BuildStatsWorkerObserversController Controller
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return controller; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { controller = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnItemHandled(Hand item)
        {
            // Called once per hand after it is handled; nothing here resets the count, so it only
            // grows.
            this.HandsProcessedCount++;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnPreviewStarted()
        {
            this.IsWorking = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnStarted()
        {
            controller.OnBswStarted(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnPreviewStopped()
        {
            // Set before the controller is notified, so the controller already sees this worker as
            // stopping.
            this.IsStopping = true;
            controller.OnBswPreviewStop(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnStopped()
        {
            // Stop and completion both leave the worker idle, with IsWorking and IsStopping false,
            // before the controller is told.
            this.IsStopping = false;
            this.IsWorking = false;
            controller.OnBswStopped(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnCompleted()
        {
            this.IsStopping = false;
            this.IsWorking = false;
            controller.OnBswCompleted(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnPreviewSavePlayersCache()
        {
            this.IsSavingPlayers = true;
            // Restart zeroes the elapsed time, so each save is timed on its own rather than added
            // to earlier saves.
            this.SavingPlayersClock.Restart();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnPlayersCacheSaved()
        {
            this.IsSavingPlayers = false;

            SavingPlayersClock.Stop();

            // Logs the elapsed seconds of the last save, for example 2.5 for a 2500 ms save.
            Logger.Main.WatchDouble("SavinglayersCacheParallelTime", this.SavingPlayersClock.Elapsed.TotalSeconds);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnErrorInHand(Hand hand)
        {
            this.ErrorsCount++;
        }
    }
}
