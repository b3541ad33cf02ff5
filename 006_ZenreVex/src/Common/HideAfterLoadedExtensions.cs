using System;
using System.Windows;
using System.Windows.Threading;

namespace ZenreVex.Common
{
    public static class HideAfterLoadedExtensions
    {
        /// <summary>
        /// Collapses the element the given number of milliseconds after it is loaded.
        /// </summary>
        public static T HideAfterLoaded<T>(this T element, int milliseconds) where T : FrameworkElement
        {
            element.Loaded += (sender, args) =>
            {
                var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(milliseconds) };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    element.Visibility = Visibility.Collapsed;
                };
                timer.Start();
            };
            return element;
        }
    }
}
