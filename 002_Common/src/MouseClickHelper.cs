using System;
using System.Windows;
using System.Runtime.CompilerServices;

namespace Common
{
    /// <summary>
    /// Turns a quick press and release of a mouse button on one element into MouseLeftClick or
    /// MouseRightClick routed events.
    /// </summary>
    public static class MouseClickHelper
    {
        public readonly static RoutedEvent MouseLeftClickEvent;
        public readonly static RoutedEvent MouseRightClickEvent;
        public readonly static DependencyProperty EnableProperty;
        public readonly static DependencyProperty MouseLeftButtonPressedProperty;
        public readonly static DependencyProperty MouseLeftButtonPressedTimeProperty;
        public readonly static DependencyProperty MouseRightButtonPressedProperty;
        public readonly static DependencyProperty MouseRightButtonPressedTimeProperty;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddMouseLeftClickHandler(DependencyObject d, RoutedEventHandler handler)
        {
            // Non-UIElement targets are silently ignored, since only UIElement can hold routed
            // handlers.
            var uie = d as UIElement;
            if (uie != null)
            {
                uie.AddHandler(MouseLeftClickEvent, handler);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveMouseLeftClickHandler(DependencyObject d, RoutedEventHandler handler)
        {
            var uie = d as UIElement;
            if (uie != null)
            {
                uie.RemoveHandler(MouseLeftClickEvent, handler);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddMouseRightClickHandler(DependencyObject d, RoutedEventHandler handler)
        {
            var uie = d as UIElement;
            if (uie != null)
            {
                uie.AddHandler(MouseRightClickEvent, handler);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveMouseRightClickHandler(DependencyObject d, RoutedEventHandler handler)
        {
            var uie = d as UIElement;
            if (uie != null)
            {
                uie.RemoveHandler(MouseRightClickEvent, handler);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetMouseLeftButtonPressed(DependencyObject obj)
        {
            return (bool)obj.GetValue(MouseLeftButtonPressedProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMouseLeftButtonPressed(DependencyObject obj, bool value)
        {
            obj.SetValue(MouseLeftButtonPressedProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime GetMouseLeftButtonPressedTime(DependencyObject obj)
        {
            return (DateTime)obj.GetValue(MouseLeftButtonPressedTimeProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMouseLeftButtonPressedTime(DependencyObject obj, DateTime value)
        {
            obj.SetValue(MouseLeftButtonPressedTimeProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetMouseRightButtonPressed(DependencyObject obj)
        {
            return (bool)obj.GetValue(MouseRightButtonPressedProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMouseRightButtonPressed(DependencyObject obj, bool value)
        {
            obj.SetValue(MouseRightButtonPressedProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime GetMouseRightButtonPressedTime(DependencyObject obj)
        {
            return (DateTime)obj.GetValue(MouseRightButtonPressedTimeProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMouseRightButtonPressedTime(DependencyObject obj, DateTime value)
        {
            obj.SetValue(MouseRightButtonPressedTimeProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static MouseClickHelper()
        {
            // Registration order in this constructor matters only in that all fields are set
            // before any handler runs, which happens after Enable is set on an element.
            EnableProperty = DependencyProperty.RegisterAttached(
                "Enable",
                typeof(bool),
                typeof(MouseClickHelper),
                new PropertyMetadata(
                        false,
                        (a, b) =>
                        {
                            // Handlers are attached only when Enable turns true; setting it back
                            // to false never detaches them, and turning it on again attaches a
                            // second set, so one click would raise the event twice.
                            if ((bool)b.NewValue)
                            {
                                // The cast throws if Enable is set on a DependencyObject that is
                                // not a UIElement.
                                var uie = (UIElement)a;

                                uie.MouseLeftButtonDown
                                    += (s, e) =>
                                    {
                                        SetMouseLeftButtonPressed(uie, true);
                                        SetMouseLeftButtonPressedTime(uie, DateTime.Now);
                                    };

                                uie.MouseLeftButtonUp
                                    += (s, e) =>
                                    {
                                        // The pressed flag ensures the release belongs to a press
                                        // that started on this element and did not leave it.
                                        if (GetMouseLeftButtonPressed(uie))
                                        {
                                            // Only releases under 150 ms after the press count;
                                            // e.g. down at 0 ms and up at 149 ms raises the event,
                                            // up at 150 ms does not.
                                            if ((DateTime.Now - GetMouseLeftButtonPressedTime(uie)).TotalMilliseconds < 150)
                                            {
                                                uie.RaiseEvent(new RoutedEventArgs(MouseLeftClickEvent, s));
                                            }
                                        }

                                        // Cleared after every release, so a later release without
                                        // a fresh press never counts.
                                        SetMouseLeftButtonPressed(uie, false);
                                    };

                                // Leaving the element cancels a pending press, so dragging out and
                                // back then releasing raises no click.
                                uie.MouseLeave
                                    += (s, e) =>
                                    {
                                        SetMouseLeftButtonPressed(uie, false);
                                    };



                                uie.MouseRightButtonDown
                                    += (s, e) =>
                                    {
                                        SetMouseRightButtonPressed(uie, true);
                                        SetMouseRightButtonPressedTime(uie, DateTime.Now);
                                    };

                                uie.MouseRightButtonUp
                                    += (s, e) =>
                                    {
                                        if (GetMouseRightButtonPressed(uie))
                                        {
                                            if ((DateTime.Now - GetMouseRightButtonPressedTime(uie)).TotalMilliseconds < 150)
                                            {
                                                uie.RaiseEvent(new RoutedEventArgs(MouseRightClickEvent, s));
                                            }
                                        }

                                        SetMouseRightButtonPressed(uie, false);
                                    };

                                // A second MouseLeave handler for the right button; both run on
                                // each leave.
                                uie.MouseLeave
                                    += (s, e) =>
                                    {
                                        SetMouseRightButtonPressed(uie, false);
                                    };
                            }
                        }));

            MouseLeftButtonPressedProperty = DependencyProperty.RegisterAttached(
                "MouseLeftButtonPressed",
                typeof(bool),
                typeof(MouseClickHelper),
                new PropertyMetadata(false)
            );


            // MinValue as default makes any elapsed time huge, so a release with no recorded press
            // time never passes the 150 ms test.
            MouseLeftButtonPressedTimeProperty = DependencyProperty.RegisterAttached(
                "MouseLeftButtonPressedTime",
                typeof(DateTime),
                typeof(MouseClickHelper),
                new PropertyMetadata(DateTime.MinValue)
            );

            MouseRightButtonPressedProperty = DependencyProperty.RegisterAttached(
                "MouseRightButtonPressed",
                typeof(bool),
                typeof(MouseClickHelper),
                new PropertyMetadata(false)
            );

            MouseRightButtonPressedTimeProperty = DependencyProperty.RegisterAttached(
                "MouseRightButtonPressedTime",
                typeof(DateTime),
                typeof(MouseClickHelper),
                new PropertyMetadata(DateTime.MinValue)
            );

            // Bubbling lets a parent handle clicks raised by its children.
            MouseLeftClickEvent = EventManager.RegisterRoutedEvent(
                "MouseLeftClick",
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                typeof(MouseClickHelper)
            );

            MouseRightClickEvent = EventManager.RegisterRoutedEvent(
                "MouseRightClick",
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                typeof(MouseClickHelper)
            );
        }

        /// <summary>
        /// Turns on detection and registers the action; the handler casts the sender to T, and
        /// because sender is the element itself here, the cast holds. Returns the element for
        /// chaining.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T OnMouseLeftClick<T>(this T el, Action<T> action) where T : DependencyObject
        {
            // Calling this twice on one element sets Enable to true again; no change means no
            // second set of handlers, but the action is added twice.
            SetEnable(el, true);
            AddMouseLeftClickHandler(el, (s,e) => action((T)s));

            return el;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T OnMouseRightClick<T>(this T el, Action<T> action) where T : DependencyObject
        {
            SetEnable(el, true);
            AddMouseRightClickHandler(el, (s,e) => action((T)s));

            return el;
        }
    }
}
