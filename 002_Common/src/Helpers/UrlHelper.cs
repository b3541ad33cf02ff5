using System;
using System.Diagnostics;
using Gurock.SmartInspect;

namespace Common.Helpers
{
    public static class UrlHelper
    {
        /// <summary>
        /// Opens the address in the default browser. A failure is logged to logSession (or the main
        /// log) rather than thrown.
        /// </summary>
        public static void OpenUrl(string url, Session logSession = null)
        {
            try
            {
                Process.Start(url);
            }
            catch (Exception exc)
            {
                (logSession ?? Logger.Main).LogException("Failed to open " + url, exc);
            }
        }
    }
}
