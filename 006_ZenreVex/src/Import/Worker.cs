/*
 * Base worker lifecycle. Start and Stop change flags under LockObject and notify an optional
 * observer. OnStarted, OnStopped and OnCompleted raise the matching event and then call the
 * observer. Stop only requests a stop; a subclass's running loop checks StopRequested and reports
 * the end itself.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Import
{
    public abstract class Worker
    {
        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public event Action<Worker> Started = delegate { };
        public event Action<Worker> Stopped = delegate { };
        public event Action<Worker> Completed = delegate { };


        public IWorkerObserver WorkerObserver;

        private bool stopRequested;
        public bool IsStopping;

        protected object LockObject = new object();

        protected bool StopRequested
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return stopRequested; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { stopRequested = value; }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Start()
        {
            lock (LockObject)
            {
                if (WorkerObserver != null)
                    WorkerObserver.OnPreviewStarted();

                // The observer has already received OnPreviewStarted by the time this exception
                // refuses the start.
                if (IsStopping)
                    throw new InvalidOperationException("Tying to start EnumerationWorker while it is stopping");

                // Clears any request left over from an earlier Stop, so the new run is not ended
                // at once.
                StopRequested = false;

                OnStarted();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Stop()
        {
            lock (LockObject)
            {
                if (WorkerObserver != null)
                    WorkerObserver.OnPreviewStopped();

                // IsStopping stays true until the subclass finishes its stop, and while it is set,
                // Start refuses to run.
                IsStopping = true;
                StopRequested = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnStarted()
        {
            // Event subscribers are notified before the observer.
            this.Started(this);

            if (WorkerObserver == null)
                return;

            WorkerObserver.OnStarted();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnCompleted()
        {
            Completed(this);

            if (WorkerObserver == null)
                return;

            WorkerObserver.OnCompleted();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnStopped()
        {
            this.Stopped(this);

            if (WorkerObserver == null)
                return;

            WorkerObserver.OnStopped();
        }
    }
}
