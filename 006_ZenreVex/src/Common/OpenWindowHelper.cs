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
            T window = Application.Current.Windows.OfType<T>().FirstOrDefault();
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
