using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ZenreVex.Common
{
    /// <summary>
    /// The windows that belong to a process, found through the threads that own them.
    /// </summary>
    public class WindowByProcessHelper
    {
        private delegate bool EnumThreadWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumThreadWindows(int threadId, EnumThreadWindowsProc callback, IntPtr lParam);

        /// <summary>
        /// Every top-level window of every thread of the process.
        /// </summary>
        public List<IntPtr> GetWindowsFromProcessThreads(int processId)
        {
            var windows = new List<IntPtr>();
            foreach (ProcessThread thread in Process.GetProcessById(processId).Threads)
            {
                EnumThreadWindows(thread.Id, (hWnd, lParam) =>
                {
                    windows.Add(hWnd);
                    return true;
                }, IntPtr.Zero);
            }

            return windows;
        }
    }
}
