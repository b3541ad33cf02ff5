using System;
using System.Linq;
using System.Windows;

namespace ZenreVex.Common
{
    public static class OpenWindowHelper
    {
        /// <summary>
        /// The open window of type T of the application, brought to the front; when there is none,
        /// the one create makes, shown.
        /// </summary>
        public static T OpenWindowOrActivate<T>(Func<T> create) where T : Window
        {
            return OpenWindowOrActivate(x => true, create);
        }

        /// <summary>
        /// As above, for the open window of type T that isIt picks (windows of one type that show
        /// different things, as the editor window does).
        /// </summary>
        public static T OpenWindowOrActivate<T>(Func<T, bool> isIt, Func<T> create) where T : Window
        {
            T window = Application.Current.Windows.OfType<T>().FirstOrDefault(isIt);
            if (window != null)
            {
                window.Activate();
                return window;
            }

            window = create();
            window.Show();
            return window;
        }
    }
}
