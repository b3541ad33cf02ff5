/*
 * Attaches a command and an IDoubleClickObserver to a WPF element and invokes both on a left
 * double-click, or on any right-button press when ByRightClick is set. Setting Command or
 * DoubleClickObserver to a non-null value switches Enabled on, and the Enabled change callback is
 * where the mouse handler gets subscribed. ByRightClick is read once at that moment, so it has to
 * be set before Enabled first becomes true. Command, CommandParameter and the observer are read on
 * each click, so later changes to them take effect.
 */
using System.Windows;
using System.Windows.Input;

namespace Common
{
    public class DoubleClickHelper
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached(
            "Command", typeof(ICommand), typeof(DoubleClickHelper), new PropertyMetadata(default(ICommand), Changed));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.RegisterAttached(
            "CommandParameter", typeof(object), typeof(DoubleClickHelper), new PropertyMetadata(default(object)));

        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached(
            "Enabled", typeof(bool), typeof(DoubleClickHelper), new PropertyMetadata(default(bool), Changed2));
        
        public static readonly DependencyProperty DoubleClickObserverProperty = DependencyProperty.RegisterAttached(
            "DoubleClickObserver", typeof(IDoubleClickObserver), typeof(DoubleClickHelper), new PropertyMetadata(default(IDoubleClickObserver), Changed1));

        public static readonly DependencyProperty ByRightClickProperty = DependencyProperty.RegisterAttached(
            "ByRightClick", typeof(bool), typeof(DoubleClickHelper), new PropertyMetadata(default(bool)));

        /// <summary>
        /// Turning Enabled on only while it is off keeps the subscription to one; clearing Command
        /// to null later leaves Enabled and the handler in place.
        /// </summary>
        private static void Changed(DependencyObject a, DependencyPropertyChangedEventArgs b)
        {
            if (b.NewValue != null && !GetEnabled(a))
            {
                SetEnabled(a, true);
            }
        }
        
        /// <summary>
        /// Same rule as Changed, for the observer: the first non-null observer enables the helper
        /// even when no command is set.
        /// </summary>
        private static void Changed1(DependencyObject a, DependencyPropertyChangedEventArgs b)
        {
            if (b.NewValue != null && !GetEnabled(a))
            {
                SetEnabled(a, true);
            }
        }

        public static ICommand GetCommand(DependencyObject obj)
        {
            return (ICommand) obj.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        public static object GetCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(CommandParameterProperty);
        }

        public static void SetCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(CommandParameterProperty, value);
        }

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool) obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        public static IDoubleClickObserver GetDoubleClickObserver(DependencyObject obj)
        {
            return (IDoubleClickObserver) obj.GetValue(DoubleClickObserverProperty);
        }

        public static void SetDoubleClickObserver(DependencyObject obj, IDoubleClickObserver value)
        {
            obj.SetValue(DoubleClickObserverProperty, value);
        }

        public static bool GetByRightClick(DependencyObject obj)
        {
            return (bool) obj.GetValue(ByRightClickProperty);
        }

        public static void SetByRightClick(DependencyObject obj, bool value)
        {
            obj.SetValue(ByRightClickProperty, value);
        }
        
        /// <summary>
        /// Reacts only when Enabled becomes true; setting it back to false does not unsubscribe.
        /// Which button is watched depends on ByRightClick at this point.
        /// </summary>
        private static void Changed2(DependencyObject a, DependencyPropertyChangedEventArgs b)
        {
            if ((bool) b.NewValue)
            {
                var el = (FrameworkElement)a;
                if (GetByRightClick(a))
                {
                    // Right-button mode fires on every press, with no ClickCount check, so a
                    // single right click is enough.
                    el.PreviewMouseRightButtonDown += (s, e1) =>
                    {
                        var cmd = GetCommand(el);
                        // Execute is called without consulting CanExecute, and the observer still
                        // runs when no command is set.
                        if (cmd != null)
                            cmd.Execute(GetCommandParameter(el));
                        GetDoubleClickObserver(el)?.OnDoubleClick();
                        // Marking the preview event handled also keeps the matching bubbling
                        // button-down event from reaching ordinary handlers.
                        e1.Handled = true;
                    };
                }
                else
                {
                    el.PreviewMouseLeftButtonDown += (s, e1) =>
                    {
                        // ClickCount is 1 on the first press and 2 on a second press within the
                        // system double-click time, so only that second press triggers; a third
                        // quick press reports 3 and is ignored.
                        if (e1.ClickCount == 2)
                        {
                            var cmd = GetCommand(el);
                            if (cmd != null)
                                cmd.Execute(GetCommandParameter(el));
                            GetDoubleClickObserver(el)?.OnDoubleClick();
                            e1.Handled = true;
                        }
                    };
                }
                
            }
        }

    }
}
