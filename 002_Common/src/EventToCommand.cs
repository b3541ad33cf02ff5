/*
 * Binds a command to one element event chosen by EventType: MouseEnter by default,
 * MouseLeftButtonDown, MouseLeave or LostFocus. Setting Command for the first time on a
 * FrameworkElement adds a Loaded handler. On Loaded, the event named by EventType is subscribed
 * and Subscribed is set, so repeated Loaded events do not subscribe twice. The event handlers read
 * Command and CommandParameter from the sender when the event fires and pass them through
 * ExecuteCommand, which checks CanExecute.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Common
{
    public class EventToCommand
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached(
            "Command", typeof(ICommand), typeof(EventToCommand), new PropertyMetadata(default(ICommand), Changed));

        /// <summary>
        /// Read once, at the first Loaded after a command is present; changing it afterwards does
        /// not move the subscription.
        /// </summary>
        public static readonly DependencyProperty EventTypeProperty = DependencyProperty.RegisterAttached(
            "EventType", typeof(EventToCommandEventTypes), typeof(EventToCommand), new PropertyMetadata(EventToCommandEventTypes.MouseEnter));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.RegisterAttached(
            "CommandParameter", typeof(object), typeof(EventToCommand), new PropertyMetadata(default(object)));

        /// <summary>
        /// Guard flag set by ElOnLoaded; once true, neither Changed nor ElOnLoaded subscribes again
        /// for that element.
        /// </summary>
        public static readonly DependencyProperty SubscribedProperty = DependencyProperty.RegisterAttached(
            "Subscribed", typeof(bool), typeof(EventToCommand), new PropertyMetadata(default(bool)));

        /// <summary>
        /// Acts only when Command goes from null to non-null. Replacing one command with another
        /// adds no handler, since the existing subscription reads the current command at event
        /// time. Elements that are not FrameworkElement are ignored.
        /// </summary>
        private static void Changed(DependencyObject a, DependencyPropertyChangedEventArgs b)
        {
            FrameworkElement el = null;
            if (a is FrameworkElement)
                el = (FrameworkElement) a;
            if (el != null && b.OldValue == null)
            {
                if (b.NewValue != null && !GetSubscribed(el))
                {
                    el.Loaded += ElOnLoaded;
                }
            }
        }

        private static void ElOnUnloaded(object a, RoutedEventArgs b)
        {
            var el = a as FrameworkElement;
            var et = GetEventType(el);
            switch (et)
            {
                case EventToCommandEventTypes.MouseEnter:
                    el.MouseEnter -= Action;
                    return;
                case EventToCommandEventTypes.MouseLeftButtonDown:
                    el.MouseLeftButtonDown -= Action;
                    return;
                case EventToCommandEventTypes.MouseLeave:
                    el.MouseLeave -= Action;
                    return;
                case EventToCommandEventTypes.LostFocus:
                    el.PreviewLostKeyboardFocus -= ActionKB;
                    return;
            }
            el.Unloaded -= ElOnUnloaded;
            el.Loaded -= ElOnLoaded;
        }

        /// <summary>
        /// Runs on every Loaded of the element, so the Subscribed check is what keeps a reloaded
        /// element from getting a second handler. If the command was cleared before loading,
        /// nothing is subscribed on that Loaded. An EventType outside the four cases subscribes
        /// nothing but still sets Subscribed.
        /// </summary>
        private static void ElOnLoaded(object a, RoutedEventArgs b)
        {
            var el = a as FrameworkElement;
            var cmd = GetCommand(el);
            if (cmd != null && !GetSubscribed(el))
            {
                SetSubscribed(el, true);
                var et = GetEventType(el);
                switch (et)
                {
                    case EventToCommandEventTypes.MouseEnter:
                        el.MouseEnter += Action;
                        break;
                    case EventToCommandEventTypes.MouseLeftButtonDown:
                        el.MouseLeftButtonDown += Action;
                        break;
                    case EventToCommandEventTypes.MouseLeave:
                        el.MouseLeave += Action;
                        break;
                    // LostFocus is served by the tunneling PreviewLostKeyboardFocus, which is
                    // raised before focus actually moves, so the command runs first.
                    case EventToCommandEventTypes.LostFocus:
                        el.PreviewLostKeyboardFocus += ActionKB;
                        break;
                }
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

        public static EventToCommandEventTypes GetEventType(DependencyObject obj)
        {
            return (EventToCommandEventTypes) obj.GetValue(EventTypeProperty);
        }

        public static void SetEventType(DependencyObject obj, EventToCommandEventTypes value)
        {
            obj.SetValue(EventTypeProperty, value);
        }

        public static object GetCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(CommandParameterProperty);
        }

        public static void SetCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(CommandParameterProperty, value);
        }
        
        public static bool GetSubscribed(DependencyObject obj)
        {
            return (bool) obj.GetValue(SubscribedProperty);
        }

        public static void SetSubscribed(DependencyObject obj, bool value)
        {
            obj.SetValue(SubscribedProperty, value);
        }

        /// <summary>
        /// Focus-change counterpart of Action; the sender is the element whose handler fired, so
        /// that element's own attached values are used.
        /// </summary>
        private static void ActionKB(object a, KeyboardFocusChangedEventArgs b)
        {
            var el = a as UIElement;
            var cmd = GetCommand(el);
            var par = GetCommandParameter(el);
            ExecuteCommand(cmd, par);
        }

        /// <summary>
        /// Shared by the three mouse events. Example: with EventType MouseLeave and
        /// CommandParameter 5, leaving the element calls CanExecute(5), then Execute(5) if that
        /// returns true; a Command set to null after subscription makes it a no-op.
        /// </summary>
        private static void Action(object a, MouseEventArgs b)
        {
            var el = a as UIElement;
            var cmd = GetCommand(el);
            var par = GetCommandParameter(el);
            ExecuteCommand(cmd, par);
        }

        /// <summary>
        /// A null cmd is skipped; Execute runs only when CanExecute returns true for the
        /// same parameter.
        /// </summary>
        private static void ExecuteCommand(ICommand cmd, object par)
        {
            if (cmd != null && cmd.CanExecute(par))
                cmd.Execute(par);
        }
    }
}
