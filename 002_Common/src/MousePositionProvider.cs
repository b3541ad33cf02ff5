using System.Runtime.InteropServices;
using System.Windows;

namespace Common
{
    public static class MousePositionProvider
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out POINT point);

        /// <summary> The cursor position on the screen, in device independent pixels. </summary>
        public static Point GetMousePositionOnScreen()
        {
            POINT point;
            GetCursorPos(out point);
            return new Point(point.X / DpiExtensions.Scale, point.Y / DpiExtensions.Scale);
        }
    }
}
