using System;
using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Application-wide shutdown state. ShutDown only asks the UI thread to end the application,
    /// so the caller's code goes on running until then.
    /// </summary>
    public static class ApplicationHelper
    {
        public static volatile bool IsShuttingDown;

        public static bool IsUnhandledExceptionCatched;

        public static void ShutDown()
        {
            IsShuttingDown = true;
            Application.Current?.Dispatcher.BeginInvoke(new Action(() => Application.Current.Shutdown()));
        }
    }
}
