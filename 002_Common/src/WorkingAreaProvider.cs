/*
 * Finds the working area of the monitor containing a point, in device-independent pixels. The
 * point is converted to physical pixels for the Win32 lookup, and the monitor's work rectangle is
 * converted back to DIP.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Common
{
   public class WorkingAreaProvider
   {
      [DllImport("User32.dll", SetLastError = true)]
      private static extern IntPtr MonitorFromPoint([In] System.Drawing.Point p, [In] MONITOR_DW_FLAGS dwFlags);

      [DllImport("User32.dll")]
      private static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFO lpmi);

      public static Rect GetMonitorAreaUnderMouse() // area DPI independent
      {
         return GetMonitorArea(MousePositionProvider.GetMousePositionOnScreen()); // return DIP
      }

      public static Rect GetMonitorArea(Point point) // point DPI independent
      {
         // DEFAULTTONULL makes MonitorFromPoint return zero for a point that lies on no monitor.
         var monitor = MonitorFromPoint(new System.Drawing.Point((int)point.X.FromDpiPixelsToPixels(), // converted to pixels
                                                  (int)point.Y.FromDpiPixelsToPixels()), // converted to pixels
                                                  MONITOR_DW_FLAGS.MONITOR_DEFAULTTONULL);
         
         // A point outside every monitor falls back to the monitor containing pixel (1, 1).
         if (monitor == IntPtr.Zero)
            monitor = MonitorFromPoint(new System.Drawing.Point(1, 1), MONITOR_DW_FLAGS.MONITOR_DEFAULTTONULL);
         
         if (monitor != IntPtr.Zero)
         {
            var guiThreadInfo = new MONITORINFO();
            // GetMonitorInfo requires cbSize to hold the struct size before the call.
            guiThreadInfo.cbSize = Marshal.SizeOf(guiThreadInfo);
            GetMonitorInfo(monitor, ref guiThreadInfo);
            
            return WinApiHelper.ToRect(guiThreadInfo.rcWork) // in pixels
               .InDpiPixels(); // converted to DIP
         }

         // Reached only when neither point lies on any monitor.
         throw new InvalidOperationException("hMonitor is zero." +
            "Error code = " + WinApiHelper.GetLastError());
      }

      private enum MONITOR_DW_FLAGS : uint
      {
         MONITOR_DEFAULTTONULL = 0,
         MONITOR_DEFAULTTOPRIMARY = 1,
         MONITOR_DEFAULTTONEAREST = 2
      }

      /// <summary>
      /// Field order matches the native MONITORINFO layout that GetMonitorInfo fills.
      /// </summary>
      private struct MONITORINFO
      {
         public int cbSize;
         public WinApiHelper.RECT rcMonitor;
         public WinApiHelper.RECT rcWork;
         public uint dwFlags;
      }
   }
}
