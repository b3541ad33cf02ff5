/*
 * Tracks a download for display. The IDownloadProgressObserver callbacks only record the total
 * size and add up the received bytes. A DispatcherTimer created in OnDownloadStarted recomputes
 * the percentage and the "x/y Mb" text from those counters every 200 ms. OnDownloadStarted must
 * run before OnDownloadCompleted, which stops that timer. PerformingProgresslessOperation stays
 * true until a measurable amount has arrived.
 */
using System;
using Common;
using System.Windows.Threading;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
    public class DownloadProgressViewModel : ObservableObject, IDownloadProgressObserver
    {
        private double progressPercents;

        public double ProgressPercents
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return progressPercents;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                progressPercents = value;
                RaisePropertyChanged("ProgressPercents");
            }
        }

        private string progrssDescription;

        public string ProrgessDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return progrssDescription;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                progrssDescription = value;
                RaisePropertyChanged("ProrgessDescription");
            }
        }

        private bool performingProgresslessOperation = false;
        public bool PerformingProgresslessOperation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return performingProgresslessOperation;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                performingProgresslessOperation = value;
                RaisePropertyChanged("PerformingProgresslessOperation");
            }
        }

        public DispatcherTimer _updateProgressTimer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateProgress()
        {
            // The cast to double keeps the division fractional: 524,288 of 2,097,152 bytes gives
            // 25. While BytesToDownload is still 0, the result is NaN or infinity instead of an
            // exception.
            ProgressPercents = ((double)DownloadedBytes / BytesToDownload) * 100;

            // The flag clears only once the received amount rounds to at least 0.01 MB; only
            // OnDownloadStarted sets it back to true.
            if (ToMbytes(DownloadedBytes) > 0)
            {
                PerformingProgresslessOperation = false;
            }

            ProrgessDescription = $"{ToMbytes(DownloadedBytes)}/{ToMbytes(BytesToDownload)} Mb";
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDownloadStarted()
        {
            PerformingProgresslessOperation = true;

            // Refreshes are batched at 200 ms instead of one per received chunk. DispatcherTimer
            // ticks run on the dispatcher thread that created it, so the property changes reach
            // bindings on that thread.
            _updateProgressTimer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(200) };

            _updateProgressTimer.Tick += (s, e) => UpdateProgress();
            _updateProgressTimer.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private double ToMbytes(int bytes) =>
            Math.Round(bytes / 1024.0 / 1024.0, 2);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDownloadSizeKnown(int bytesToDownloadCount)
        {
            BytesToDownload = bytesToDownloadCount;
        }

        /// <summary>
        /// These are plain int counters, so totals above int.MaxValue bytes (about 2 GB) overflow.
        /// </summary>
        public int BytesToDownload, DownloadedBytes;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnBytesReceived(int bytesCount)
        {
            // Only accumulates the count; the displayed values catch up on the next timer tick.
            DownloadedBytes += bytesCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDownloadCompleted()
        {
            _updateProgressTimer.Stop();
        }
    }
}
