/*
 * Reports the process's used memory as a telemetry metric on a recurring timer, tagged with
 * whether a manual import is running. Start must be called to create the timer and to subscribe to
 * the import start and stop events that keep isImporting current. It returns the instance so the
 * call can be chained.
 */
using System;
using System.Timers;
using ZenreVex.Telemetry;
using Common;
using ZenreVex.Import;

namespace ZenreVex.Common
{
    public class MemoryTelemetry
    {
        private Timer timer;
        private readonly MemoryProvider memory = new MemoryProvider();
        private bool isImporting;

        public MemoryTelemetry Start()
        {
            timer = new Timer(600000);    // 10 min
            timer.Elapsed += OnTimedEvent;
            timer.Start();

            this.SubscribeEvents();

            return this;
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread.
        /// </summary>
        private void OnTimedEvent(object source, ElapsedEventArgs eventArgs)
        {
            Telemetric.Main.TrackMetric(TeleMetrics.UsedMemoryMb, memory.GetUsedMemory(), new System.Collections.Generic.Dictionary<string, string>
            {
                [TeleProperties.IsImporting] = isImporting.ToString()
            });
        }

        private void SubscribeEvents()
        {
            Workflow.EventAggregator.GetEvent<ManualImportStarted>().Subscribe(_ => this.isImporting = true);
            Workflow.EventAggregator.GetEvent<ManualImportStopped>().Subscribe(_ => this.isImporting = false);
        }
    }
}
