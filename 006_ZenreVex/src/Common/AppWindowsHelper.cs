using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Finds and closes the open windows of the application; call it on the UI thread.
    /// </summary>
    public static class AppWindowsHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Window> FindWindows(Func<Window, bool> predicate)
        {
            // A copy, so callers may close the windows they get while going through them.
            return Application.Current.Windows.OfType<Window>().Where(predicate).ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CloseWindows(Func<Window, bool> predicate)
        {
            foreach (Window window in FindWindows(predicate))
                window.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CloseWindowsOfType<T>() where T : Window
        {
            CloseWindows(x => x is T);
        }
    }
}
