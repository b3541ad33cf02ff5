/*
 * Attached properties let a view hand an observer to a control, which then gets a call when its
 * parent window has loaded or starts closing. Setting either property registers a one-shot Loaded
 * handler on the element. When that handler runs, it looks up the parent window, subscribes to its
 * Closing event if a closing observer is set, and calls the loaded observer if one is set.
 */
using System.Windows;

namespace Common
{
    public class ParentWindowObserverHelper
    {
        public static readonly DependencyProperty ClosingObserverProperty = DependencyProperty.RegisterAttached(
            "ClosingObserver", typeof(IParentWindowClosingObserver), typeof(ParentWindowObserverHelper), new PropertyMetadata(default(IParentWindowClosingObserver), OnClosingObserverPropertyChanged));

        /// <summary>
        /// It shares the closing property's change callback, so either property arms the same
        /// Loaded handler.
        /// </summary>
        public static readonly DependencyProperty LoadedObserverProperty = DependencyProperty.RegisterAttached(
            "LoadedObserver", typeof(IParentWindowLoadedObserver), typeof(ParentWindowObserverHelper), new PropertyMetadata(default(IParentWindowLoadedObserver), OnClosingObserverPropertyChanged));

        public static IParentWindowClosingObserver GetClosingObserver(DependencyObject obj)
        {
            return (IParentWindowClosingObserver) obj.GetValue(ClosingObserverProperty);
        }

        public static void SetClosingObserver(DependencyObject obj, IParentWindowClosingObserver value)
        {
            obj.SetValue(ClosingObserverProperty, value);
        }

        public static IParentWindowLoadedObserver GetLoadedObserver(DependencyObject obj)
        {
            return (IParentWindowLoadedObserver) obj.GetValue(LoadedObserverProperty);
        }

        public static void SetLoadedObserver(DependencyObject obj, IParentWindowLoadedObserver value)
        {
            obj.SetValue(LoadedObserverProperty, value);
        }

        private static void OnClosingObserverPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // The cast throws if the property is attached to something that is not a
            // FrameworkElement.
            var element = (FrameworkElement) d;
            if (e.NewValue == null)
            {
                return;
            }

            // Removing before adding keeps one handler even when both properties are set or a
            // value changes twice.
            element.Loaded -= OnElementLoaded;
            element.Loaded += OnElementLoaded;
        }

        private static void OnElementLoaded(object sender, RoutedEventArgs e)
        {
            var el = sender as FrameworkElement;
            if (el == null)
            {
                return;
            }

            // Detaching means each arming fires once. A later Loaded, such as after re-parenting,
            // does nothing until a property is set again.
            el.Loaded -= OnElementLoaded;

            if (GetClosingObserver(el) != null)
            {
                var window = el.FindParentWindow();
                if (window != null)
                {
                    // The observer is read again when the window closes, so a value changed after
                    // load is used, and a cleared value is skipped.
                    window.Closing += (s, e1) => GetClosingObserver(el)?.OnParentWindowClosing();
                }
            }

            var loaded = GetLoadedObserver(el);
            if (loaded == null)
                return;

            loaded.OnParentWindowLoaded();
        }
    }
}
