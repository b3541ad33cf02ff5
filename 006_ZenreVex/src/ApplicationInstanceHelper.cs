using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace ZenreVex
{
    /// <summary>
    /// Keeps one running copy of the program: the first one holds a named mutex for its whole life.
    /// </summary>
    public static class ApplicationInstanceHelper
    {
        private const string MutexName = "CalsaLia.SingleInstance";

        private static Mutex _mutex;

        /// <summary>
        /// Waits up to the given time for the mutex, so a copy that is just closing (for example
        /// when an update restarts the program) can let go of it. True when another copy still
        /// holds it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsAnotherInstanceExisted(int timeoutMs)
        {
            var mutex = new Mutex(false, MutexName);
            bool acquired;

            try
            {
                acquired = mutex.WaitOne(timeoutMs);
            }
            catch (AbandonedMutexException)
            {
                // The copy that held it ended without releasing it; the mutex is now ours.
                acquired = true;
            }

            if (!acquired)
            {
                mutex.Dispose();
                return true;
            }

            _mutex = mutex;
            return false;
        }
    }
}
