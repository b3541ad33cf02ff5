/*
 * Samples memory on a System.Timers.Timer and asks a policy whether the sample is over the limit.
 * MemoryLimitReached is raised only when the limit is first crossed, meaning the previous sample
 * was under the limit or there was no previous sample. Consecutive over-limit samples stay silent
 * until memory falls back under the limit. Timer ticks run on thread-pool threads, so event
 * handlers run there too.
 */
using Gurock.SmartInspect;
using System.Runtime.CompilerServices;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Common
{
    public class MemoryEventArgs : System.EventArgs
    {
        public float AvailableMemoryMb;
        public float UsedMemoryMb;
        /// <summary>
        /// True when an earlier sample existed before this crossing, and false when the very first
        /// sample was already over the limit.
        /// </summary>
        public bool OverpassMemoryLimit;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return $"{System.Math.Round(UsedMemoryMb)}mb used and {System.Math.Round(AvailableMemoryMb)}mb available";
        }
    }

    public class MemoryMonitor : System.IDisposable
    {
        public event System.Action<MemoryEventArgs> MemoryLimitReached;

        private readonly IMemoryLimitReachedPolicy memoryLimitReachedPolicy;

        public readonly MemoryProvider MemoryProvider;

        private readonly Session session = null;
        private System.Nullable<float> prevUsedMemory;
        private System.Nullable<float> prevAvailableMemory;
        private Timer timer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MemoryMonitor(IMemoryLimitReachedPolicy memoryLimitReachedPolicy, double interval)
        {
            this.memoryLimitReachedPolicy = memoryLimitReachedPolicy;
            MemoryProvider = new MemoryProvider(session);
            timer = new Timer(interval);
            timer.Elapsed += OnMonitorTimerTick;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MemoryMonitor Start()
        {
            // Returns this so that construction and start can be chained.
            timer.Start();

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Stop()
        {
            timer.Stop();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        public bool IsOutOfMemory()
        {
            // Checks the current memory on demand without touching the stored previous sample.
            return memoryLimitReachedPolicy.IsOutOfMemoryLimit(MemoryProvider.GetAvailableMemoryMb(), MemoryProvider.GetUsedMemory());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void TimerTickHandler()
        {

            var availableMemoryMb = this.MemoryProvider.GetAvailableMemoryMb();
            float usedMemoryMb = this.MemoryProvider.GetUsedMemory();

            // Returns early, with no event, in two cases: the previous sample was already over the
            // limit, or the current sample is within it. For example, if the previous sample was
            // under and the current one is over, neither case applies and the event fires once.
            if ((this.prevUsedMemory.HasValue && this.memoryLimitReachedPolicy.IsOutOfMemoryLimit(this.prevAvailableMemory.Value, this.prevUsedMemory.Value))
                    || false == this.memoryLimitReachedPolicy.IsOutOfMemoryLimit(availableMemoryMb, usedMemoryMb))
            {
                this.prevAvailableMemory = availableMemoryMb;
                this.prevUsedMemory = usedMemoryMb;

                return;
            }

            this.OnMemoryLimitReached(usedMemoryMb, availableMemoryMb);

            // Storing this sample makes further over-limit samples count as the same crossing.
            this.prevAvailableMemory = availableMemoryMb;
            this.prevUsedMemory = usedMemoryMb;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnMemoryLimitReached(float curUsedMemory, float curAvailableMemory)
        {
            session?.LogWarning($"Memory limit reached. Used ={curUsedMemory}, Available={curAvailableMemory}");

            // prevUsedMemory still holds the earlier sample at this point, because the caller only
            // updates it after this call.
            this.MemoryLimitReached?.Invoke(new MemoryEventArgs()
            {
                UsedMemoryMb = curUsedMemory,
                AvailableMemoryMb = curAvailableMemory,
                OverpassMemoryLimit = this.prevUsedMemory.HasValue
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            timer?.Stop();
            timer?.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMonitorTimerTick(object sender, ElapsedEventArgs args)
        {
            this.TimerTickHandler();
        }
    }
}
