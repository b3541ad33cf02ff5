/*
 * Turns a press-and-move gesture into the attached routed events PreviewDragInitiated and
 * DragInitiated. Setting Enabled hooks button handlers on the element once it is Loaded, choosing
 * left or right button from DragByRightMouse. A press records the start point in static fields
 * shared by all elements and subscribes the element's move handlers. On each move, NeedToStart
 * checks that the button is still held, the pointer has passed the system drag distance and no
 * IsBlocked element is in the way. The bubbling move raises DragInitiated and unsubscribes, and
 * releasing the button unsubscribes and resets the state.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    public class StartDragEvent
    {
        /// <summary>
        /// Occurs when the left mouse button is pressed and the mouse starts to move. 
        /// </summary>
        public static readonly RoutedEvent DragInitiatedEvent = EventManager.RegisterRoutedEvent("DragInitiated",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(StartDragEvent));

        /// <summary>
        /// Occurs when the left mouse button is pressed and the mouse starts to move. 
        /// </summary>
        public static readonly RoutedEvent PreviewDragInitiatedEvent = EventManager.RegisterRoutedEvent("PreviewDragInitiated",
            RoutingStrategy.Tunnel, typeof(RoutedEventHandler), typeof(StartDragEvent));

        /// <summary>
        /// When true on the element under the pointer, or on an ancestor of it below the element
        /// being dragged, NeedToStart refuses to start a drag, so child controls can opt out.
        /// </summary>
        public static readonly DependencyProperty IsBlockedProperty = DependencyProperty.RegisterAttached("IsBlocked",
            typeof(bool), typeof(StartDragEvent), new PropertyMetadata(false));

        /// <summary>
        /// Per-element flag that SubscribeMouseMove and UnSubscribeMouseMove check, so the move
        /// handlers are attached at most once even though both the preview and bubbling button-down
        /// handlers subscribe.
        /// </summary>
        public static readonly DependencyProperty SubscribedToMouseMoveProperty = DependencyProperty.RegisterAttached(
            "SubscribedToMouseMove", typeof(bool), typeof(StartDragEvent), new PropertyMetadata(false));

        /// <summary>
        /// Any change of this value runs OnEnabledChanged, which wires up the button handlers.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool),
            typeof(StartDragEvent), new PropertyMetadata(false, OnEnabledChanged));

        /// <summary>
        /// Read when the element loads to choose right-button handlers over left-button ones, and
        /// read again on each right-button event and in NeedToStart.
        /// </summary>
        public static readonly DependencyProperty DragByRightMouseProperty = DependencyProperty.RegisterAttached(
            "DragByRightMouse", typeof(bool), typeof(StartDragEvent), new PropertyMetadata(false));

        /// <summary>
        /// Adds a handler for the DragInitiated attached event
        /// </summary>
        /// <param name="d">UIElement or ContentElement that listens to this event</param>
        /// <param name="handler">Event handler to be added</param>
        public static void AddDragInitiatedHandler(DependencyObject d, RoutedEventHandler handler)
        {
            // Only UIElement targets receive the handler; any other DependencyObject is ignored
            // without error.
            var uie = d as UIElement;
            if (uie != null)
            {
                uie.AddHandler(DragInitiatedEvent, handler);
            }
        }

        /// <summary>
        /// Adds a handler for the PreviewDragInitiated attached event
        /// </summary>
        /// <param name="d">UIElement or ContentElement that listens to this event</param>
        /// <param name="handler">Event handler to be added</param>
        public static void AddPreviewDragInitiatedHandler(DependencyObject d, RoutedEventHandler handler)
        {
            var uie = d as UIElement;
            if (uie != null)
            {
                uie.AddHandler(PreviewDragInitiatedEvent, handler);
            }
        }

        public static bool GetIsBlocked(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsBlockedProperty);
        }

        public static void SetIsBlocked(DependencyObject obj, bool value)
        {
            obj.SetValue(IsBlockedProperty, value);
        }

        public static bool GetSubscribedToMouseMove(DependencyObject obj)
        {
            return (bool)obj.GetValue(SubscribedToMouseMoveProperty);
        }

        public static void SetSubscribedToMouseMove(DependencyObject obj, bool value)
        {
            obj.SetValue(SubscribedToMouseMoveProperty, value);
        }

        /// <summary>
        /// Removes a handler for the DragInitiated attached event
        /// </summary>
        /// <param name="d">UIElement or ContentElement that listens to this event</param>
        /// <param name="handler">Event handler to be removed</param>
        public static void RemoveDragInitiatedrHandler(DependencyObject d, RoutedEventHandler handler)
        {
            var uie = d as UIElement;
            if (uie != null)
            {
                uie.RemoveHandler(DragInitiatedEvent, handler);
            }
        }

        /// <summary>
        /// Gets the Enabled property
        /// </summary>
        /// <param name="obj">The object on which to check the property</param>
        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        /// <summary>
        /// Sets the specified value to the Enabled property.
        /// This property allows <see cref="StartDragEvent"/> to be enabled at start or disabled at start.
        /// </summary>
        /// <param name="obj">The object on which to set the property</param>
        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        public static bool GetDragByRightMouse(DependencyObject obj)
        {
            return (bool)obj.GetValue(DragByRightMouseProperty);
        }

        public static void SetDragByRightMouse(DependencyObject obj, bool value)
        {
            obj.SetValue(DragByRightMouseProperty, value);
        }

        private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var el = d as FrameworkElement;

            // Wiring waits for Loaded, so DragByRightMouse is read at load time and must be set
            // before then for the button choice to take effect.
            el.Loaded += (s, e1) =>
            {
                if (!GetDragByRightMouse(el))
                {
                    // In left mode both down handlers subscribe the move handlers, but only the
                    // preview one sets _isDown, which NeedToStart requires.
                    el.MouseLeftButtonDown += OnMouseLeftButtonDown;
                    el.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
                    el.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
                }
                else
                {
                    el.MouseRightButtonDown += OnMouseRightButtonDown;
                    el.PreviewMouseRightButtonDown += OnPreviewMouseRightButtonDown;

                    el.PreviewMouseRightButtonUp += OnPreviewMouseRightButtonUp;
                }
            };
        }

        /// <summary>
        /// Drag state is static and shared by every element using this class, so only one press is
        /// tracked at a time.
        /// </summary>
        private static Point _startPoint;
        private static bool _isDown;
        private static bool _isRightDown;

        private static void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SubscribeMouseMove(sender);
            // Passing null measures relative to the root, the same frame NeedToStart uses for the
            // current position.
            _startPoint = e.GetPosition(null);
            _isDown = true;
        }

        /// <summary>
        /// Refreshes the start point but leaves _isDown alone, so this handler by itself cannot
        /// make a drag start.
        /// </summary>
        private static void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SubscribeMouseMove(sender);
            _startPoint = e.GetPosition(null);
        }

        private static void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (GetDragByRightMouse(sender as DependencyObject))
            {
                SubscribeMouseMove(sender);
            }

            _startPoint = e.GetPosition(null);
        }

        /// <summary>
        /// Returns true when a held button has moved the pointer past the drag threshold from
        /// _startPoint and no blocking element lies between the hit element and p.
        /// </summary>
        private static bool NeedToStart(object p, MouseEventArgs mouseEventArgs)
        {
            // In right-button mode with the right button held after a recorded right press, the
            // left-button test is skipped; otherwise the left button must be pressed and _isDown
            // set, or no drag starts.
            if (!(GetDragByRightMouse(p as DependencyObject) &&
                  mouseEventArgs.RightButton == MouseButtonState.Pressed && _isRightDown))
            {
                if (mouseEventArgs.LeftButton != MouseButtonState.Pressed || !_isDown)
                {
                    return false;
                }
            }

            Point position = mouseEventArgs.GetPosition(null);

            // With a horizontal threshold of 4, a press at (10,10) and a move to (15,11) give
            // (-5,-1); |-5| > 4, so the drag can start, while a move to (13,12) gives (-3,-2) and
            // does not.
            Vector vec = _startPoint - position;

            if (Math.Abs(vec.X) > SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(vec.Y) > SystemParameters.MinimumVerticalDragDistance)
            {
                // OriginalSource is the element actually hit, which may be a deep child of the
                // element that owns the handlers.
                if (GetIsBlocked((DependencyObject)mouseEventArgs.OriginalSource))
                {
                    return false;
                }

                var sender = p;

                // For a descendant UIElement, ancestors are searched up to the first one that is
                // blocked or is the sender; a blocked one found before reaching the sender cancels
                // the drag.
                if (mouseEventArgs.OriginalSource != sender && mouseEventArgs.OriginalSource is UIElement)
                {

                    var parent = mouseEventArgs.OriginalSource.Cast<UIElement>()
                        .FindParent(x => GetIsBlocked(x) || Equals(x, sender));

                    if (parent != null && !Equals(parent, sender) && GetIsBlocked(parent))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        private static void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            UnSubscribeMouseMove(sender);

            _isDown = false;
            // Resetting to the default point (0,0) keeps a stale start point from carrying into
            // the next press.
            _startPoint = new Point();
        }

        private static void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Preview move runs before the bubbling move on the same element, so
            // PreviewDragInitiated is raised first; this handler keeps the subscription and leaves
            // its removal to OnMouseMove.
            if (NeedToStart(sender, e))
            {
                sender.Cast<UIElement>().RaiseEvent(new RoutedEventArgs(PreviewDragInitiatedEvent, sender));
            }
        }

        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (NeedToStart(sender, e))
            {
                sender.Cast<UIElement>().RaiseEvent(new RoutedEventArgs(DragInitiatedEvent, sender));
                // Unsubscribing right after raising makes DragInitiated fire once per press; later
                // moves are ignored until the next button-down subscribes again.
                UnSubscribeMouseMove(sender);
            }
        }

        private static void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (GetDragByRightMouse(sender as DependencyObject))
            {
                SubscribeMouseMove(sender);
            }

            _startPoint = e.GetPosition(null);
            // _isRightDown is set even outside right-button mode, but NeedToStart only consults it
            // when DragByRightMouse is true.
            _isRightDown = true;
        }

        private static void OnPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (GetDragByRightMouse(sender as DependencyObject))
            {
                UnSubscribeMouseMove(sender);
            }

            _startPoint = new Point();
            _isRightDown = false;
        }

        private static void SubscribeMouseMove(object sender)
        {
            var uie = (UIElement)sender;
            // Without this check the two button-down handlers would each add the move handlers,
            // and every move would raise the drag events twice.
            if (GetSubscribedToMouseMove(uie))
                return;
            uie.MouseMove += OnMouseMove;
            uie.PreviewMouseMove += OnPreviewMouseMove;
            SetSubscribedToMouseMove(uie, true);
        }

        private static void UnSubscribeMouseMove(object sender)
        {
            var uie = (UIElement)sender;
            // Returning early when nothing is subscribed keeps the flag in step with the handlers
            // actually attached.
            if (!GetSubscribedToMouseMove(uie))
                return;
            uie.MouseMove -= OnMouseMove;
            uie.PreviewMouseMove -= OnPreviewMouseMove;
            SetSubscribedToMouseMove(uie, false);
        }
    }
}
