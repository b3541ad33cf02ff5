/*
 * Runs the enumeration on threadsCount tasks that all draw from one shared enumerator. Each task
 * loops like the base worker: it takes the next item under a lock on the enumerator and handles it
 * outside the lock, until the items run out or a stop is requested. Start launches the tasks and
 * returns at once. Each finished task is removed from the list, and the last one raises OnStopped
 * or OnCompleted.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace ZenreVex.Import
{
    public abstract class EnumerationWorkerThreaded<T> : EnumerationWorker<T>
    {
        private readonly int threadsCount;

        private List<Task> tasks;
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected EnumerationWorkerThreaded(IEnumerator<T> enumerator, int threadsCount)
            : base(enumerator)
        {
            tasks = new List<Task>();

            this.threadsCount = threadsCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Start()
        {
            if (WorkerObserver != null)
                WorkerObserver.OnPreviewStarted();

            if (IsStopping)
                throw new InvalidOperationException("Tying to start EnumerationWorker while it is stopping");

            // With threadsCount 4 this starts four tasks with 100 ms pauses, so Start blocks for
            // about 400 ms. With 0, no task starts, and neither completion nor stop is ever
            // raised.
            for (int index = 0; index < threadsCount; ++index)
            {
                Thread.Sleep(100);
                lock (tasks)
                {
                    Task task = Task.Factory.StartNew(WorkerThread);
                    tasks.Add(task);
                    // The continuation is attached inside the lock after Add, so OnTaskCompleted
                    // cannot try to remove the task before it is listed.
                    task.ContinueWith(OnTaskCompleted);
                }
            }

            OnStarted();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WorkerThread()
        {
            while (StopRequested == false)
            {
                T current;
                IEnumerator<T> t = Enumerator;
                lock (t)
                {
                    if (Enumerator.MoveNext() == false)
                        return;

                    current = Enumerator.Current;
                }

                Handle(current);
                OnItemHandled(current);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnTaskCompleted(Task task)
        {
            lock (tasks)
            {
                tasks.Remove(task);

                // Only the task that empties the list goes on to report the end of the run.
                if (tasks.Count != 0)
                    return;
            }

            if (StopRequested)
            {
                StopRequested = false;
                OnStopped();
                IsStopping = false;
                return;
            }

            OnCompleted();
        }
    }
}
