using System;
using System.Threading;

namespace Common
{
    /// <summary>
    /// Runs a polling loop that tells an observer when a full garbage collection is near and when
    /// it has finished.
    /// </summary>
    public class GCNotifier : IDisposable
    {
        private readonly IGCNotifierObserver _observer;
        private readonly int                 _sleepTimeBetweenCheckes;
        public bool IsEnabled;

        /// <summary>
        /// Registers for full GC notifications and starts the polling loop on a background thread.
        /// The runtime refuses the registration while concurrent GC is on; then the notifier stays
        /// disabled and logs why.
        /// </summary>
        public GCNotifier(IGCNotifierObserver observer, int sleepTimeBetweenCheckes)
        {
            _observer = observer;
            _sleepTimeBetweenCheckes = sleepTimeBetweenCheckes;
            try
            {
                GC.RegisterForFullGCNotification(10, 10);
            }
            catch (Exception exc)
            {
                Logger.Main.LogException("Full GC notification is not available", exc);
                return;
            }
            IsEnabled = true;
            new Thread(DoCheckForFullGc) { IsBackground = true, Name = "GCNotifier" }.Start();
        }

        void DoCheckForFullGc()
        {
            while (IsEnabled)
            {
                // Blocks until the runtime signals; this only works after
                // GC.RegisterForFullGCNotification has been called.
                if (GC.WaitForFullGCApproach()==GCNotificationStatus.Succeeded)
                {
                    _observer.OnFullGCApproach();
                    if (GC.WaitForFullGCComplete()==GCNotificationStatus.Succeeded)
                    {
                        _observer.OnFullGCCompleted();
                    }
                    // Sleeps only after an approach succeeds; other statuses loop straight back.
                    Thread.Sleep(_sleepTimeBetweenCheckes);
                }
            }
        }
        public void Dispose()
        {
            this.IsEnabled = false;
            // Cancelling wakes a blocked wait so the loop can see IsEnabled is false and exit.
            GC.CancelFullGCNotification();
        }
    }
}
