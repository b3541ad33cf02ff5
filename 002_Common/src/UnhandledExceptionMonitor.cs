/*
 * Runs actions on tasks and passes any exception they throw to subscribers of a static event.
 * Subscribers are combined into one delegate field that is changed without locks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace Common
{
    public class UnhandledExceptionMonitor
    {
        private static Action<Exception> _monitor;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StartTask(Action action)
        {
            // The task is built but not started here, so that the continuation is attached before
            // it can run.
            ContinueTask(new System.Threading.Tasks.Task(action));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ContinueTask(System.Threading.Tasks.Task t)
        {
            // Runs only when the task faulted, and on the finishing thread. It passes the first
            // inner exception of the task's AggregateException, or does nothing if there are no
            // subscribers.
            t.ContinueWith(a => _monitor?.Invoke(a.Exception?.InnerException), TaskContinuationOptions.NotOnRanToCompletion | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.ExecuteSynchronously);
            t.Start();
        }


        /// <summary>
        /// Add and remove read the current delegate, build the new one and swap it in only if the
        /// field is still unchanged; otherwise they retry. Concurrent subscribers therefore do not
        /// lose each other.
        /// </summary>
        public static event Action<Exception> UnhandledException
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                Action<Exception> orig;
                Action<Exception> tmp;
                do
                {
                    tmp = _monitor;
                    orig = System.Threading.Interlocked.CompareExchange(ref _monitor, (Action<Exception>)MulticastDelegate.Combine(tmp, value), tmp);

                } while (orig != tmp);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
              {
                Action<Exception> orig;
                Action<Exception> tmp;
                do
                {
                    tmp = _monitor;
                    orig = System.Threading.Interlocked.CompareExchange(ref _monitor, (Action<Exception>)MulticastDelegate.Remove(tmp, value), tmp);

                } while (orig != tmp);
              }
        }
    }

}
