using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using Common.CompositeEvents;

namespace ZenreVex.Common
{
    /// <summary>
    /// Ends the program from any thread, and tells the rest of the code that it is ending.
    /// </summary>
    public static class ApplicationHelper
    {
        public static volatile bool IsShuttingDown;

        /// <summary>
        /// Set by the first crash handler that runs, so later failures do not report again.
        /// </summary>
        public static volatile bool IsUnhandledExceptionCatched;

        /// <summary>
        /// Raises ApplicationClosing once, then shuts the application down on its own thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShutDown()
        {
            if (IsShuttingDown)
                return;

            IsShuttingDown = true;

            Workflow.EventAggregator.GetEvent<ApplicationClosing>().Publish(null);

            DispatcherHelper.InvokeIfNotSTA(() => Application.Current?.Shutdown());
        }
    }
}
