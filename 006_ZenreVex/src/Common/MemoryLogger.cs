/*
 * Start creates a timer that fires every 10 seconds and returns the same instance for chaining.
 * Each tick records used and available memory as watched values in LogSessions.Main, on a
 * System.Timers thread rather than the UI thread.
 */
using Common;

namespace ZenreVex.Common
{
    public class MemoryLogger
    {
        private System.Timers.Timer timer;
        private MemoryProvider memoryProvider = new MemoryProvider();
        private bool enabled;

        public MemoryLogger Start()
        {
            timer = new System.Timers.Timer(10 * 1000);

            timer.Elapsed += Timer_Elapsed;

            timer.Start();

            return this;
        }

        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            LogSessions.Main.WatchDouble($"Memory used", memoryProvider.GetUsedMemory());
            LogSessions.Main.WatchDouble($"Memory available", memoryProvider.GetAvailableMemoryMb());
        }
    }
}
