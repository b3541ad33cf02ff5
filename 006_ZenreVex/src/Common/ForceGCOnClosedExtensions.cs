using System;
using System.Windows;

namespace ZenreVex.Common
{
    public static class ForceGCOnClosedExtensions
    {
        /// <summary>
        /// Runs the collection (e.g. GCHelper.CollectAndLog) once the window is closed; returns
        /// the window.
        /// </summary>
        public static T ToForceGCOnClosed<T>(this T window, Action collect) where T : Window
        {
            window.Closed += (s, e) => collect();
            return window;
        }
    }
}
