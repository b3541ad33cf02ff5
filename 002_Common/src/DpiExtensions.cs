using System;
using System.Windows;

namespace Common
{
    /// <summary>
    /// Converts between device pixels and device independent pixels (1/96 inch) at the system DPI.
    /// </summary>
    public static class DpiExtensions
    {
        private static readonly Lazy<double> scale = new Lazy<double>(() =>
        {
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                return graphics.DpiX / 96.0;
        });

        /// <summary> Device pixels per device independent pixel, e.g. 1.25 at 120 DPI. </summary>
        public static double Scale => scale.Value;

        public static double FromDpiPixelsToPixels(this double dpiPixels)
        {
            return dpiPixels * Scale;
        }

        public static int FromDpiPixelsToPixels(this int dpiPixels)
        {
            return (int)Math.Round(dpiPixels * Scale);
        }

        /// <summary> A rectangle in device pixels converted to device independent pixels. </summary>
        public static Rect InDpiPixels(this Rect pixels)
        {
            return new Rect(pixels.X / Scale, pixels.Y / Scale, pixels.Width / Scale, pixels.Height / Scale);
        }
    }
}
