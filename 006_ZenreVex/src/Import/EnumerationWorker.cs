/*
 * Base for workers that pull items from an enumerator and pass each one to the abstract Handle.
 * Start runs the loop on the caller's thread. It returns only when the enumerator runs out, which
 * raises OnCompleted, or after Stop, which raises OnStopped. The enumerator object serves as the
 * lock, so workers sharing it take items one at a time.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.Import
{
    public abstract class EnumerationWorker<T> : Worker
    {
        private IEnumerationWorkerObserver<T> enumerationWorkerObserver;
        private IEnumerator<T> enumerator;

        public IEnumerationWorkerObserver<T> EnumerationWorkerObserver
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.enumerationWorkerObserver; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.enumerationWorkerObserver = value;
                // The same object is also stored as the base observer, so the Worker notifications
                // reach it too.
                WorkerObserver = value;
            }
        }

        public IEnumerator<T> Enumerator
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return enumerator; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { enumerator = value; }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EnumerationWorker(IEnumerator<T> enumerator)
        {
            Enumerator = enumerator;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Start()
        {
            lock (LockObject)
            {
                // A Start during a stop returns silently here, while the base Start would throw.
                if (IsStopping)
                    return;

                if (EnumerationWorkerObserver != null)
                    this.EnumerationWorkerObserver.OnPreviewStarted();

                base.Start();
            }

            // StopRequested is checked once per item, so a Stop takes effect only after the item
            // being handled finishes.
            while (StopRequested == false)
            {
                T current;
                IEnumerator<T> t = Enumerator;
                lock (t)
                {
                    // MoveNext and Current are read together under the lock, so no other thread
                    // can advance the enumerator between them; Handle runs outside the lock.
                    if (Enumerator.MoveNext() == false)
                        break;

                    current = Enumerator.Current;
                }

                Handle(current);
                OnItemHandled(current);
            }

            if (StopRequested)
            {
                // Cleared before OnStopped, while IsStopping stays true until the observers have
                // been told.
                StopRequested = false;
                OnStopped();
                IsStopping = false;
                return;
            }

            OnCompleted();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnItemHandled(T item)
        {
            if (EnumerationWorkerObserver != null)
                EnumerationWorkerObserver.OnItemHandled(item);
        }
        

        public abstract void Handle(T item);
    }
}
