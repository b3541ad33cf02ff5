/*
 * Makes WPF elements and windows draggable with the mouse through attached properties, and reports
 * each drag through a Moved routed event. Setting Enabled to true waits for the element's Loaded
 * event and then subscribes StartMoving, MoveMovementSource and FinishMoving to the button and
 * move events chosen by MoveByLeftMouse, MoveByRightMouse and SubsribeOnPreviewEvents, so those
 * flags must be set before the element loads. A press records the screen position. Each move while
 * the button is held shifts the element by the screen delta, in the way ContainerType selects, and
 * the release raises Moved with the total unless Moved was already raised on every move. The drag
 * state lives in static fields shared by every element, so only one drag is tracked at a time.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace Common
{
    public static class MovingHelper
    {
        /// <summary>
        /// Direct routing means Moved is raised only on the dragged element itself, and handlers on
        /// its ancestors are not called.
        /// </summary>
        public static readonly RoutedEvent MovedEvent = EventManager.RegisterRoutedEvent("Moved", RoutingStrategy.Direct, typeof(MovedEventHandler), typeof(MovingHelper));

        /// <summary>
        /// Running total of the scaled step deltas since the last accepted press; StartMoving
        /// resets it and FinishMoving reports it.
        /// </summary>
        private static Point movementSourceDelta;
        /// <summary>
        /// Screen position seen by the last press or move; each move measures its step from it.
        /// </summary>
        private static Point oldPoint;
        /// <summary>
        /// Set by a press of either button, whatever its name says, and required by
        /// MoveMovementSource before it moves anything.
        /// </summary>
        private static bool isLeftMouseButtonPressed;
        /// <summary>
        /// Becomes true after the first move step following a press; FinishMoving uses it to tell a
        /// drag from a plain click.
        /// </summary>
        private static bool isMoved;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddMovedHandler(DependencyObject d, MovedEventHandler handler)
        {
            // Objects that are not UIElements are ignored without error, so no handler is attached
            // to them.
            UIElement uie = d as UIElement;
            if (uie != null)
                uie.AddHandler(MovedEvent, handler);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveMovedHandler(DependencyObject d, MovedEventHandler handler)
        {
            UIElement uie = d as UIElement;
            if (uie != null)
                uie.RemoveHandler(MovedEvent, handler);
        }
        /// <summary>
        /// Delta is the screen offset divided by the parent's scale when one is found. It holds one
        /// step when Moved is raised per move, and the accumulated total when Moved is raised on
        /// release.
        /// </summary>
        public class MovedEventArgs : RoutedEventArgs
        {
            public Point Delta;
        }
        public delegate void MovedEventHandler(object sender, MovedEventArgs args);
        /***********************************/

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(MovingHelper), new UIPropertyMetadata(false, new PropertyChangedCallback((a, b) =>
        {
            // Only a change to true does anything: the handlers are attached when the element
            // loads. Setting Enabled back to false detaches nothing, and StartMoving then ignores
            // the press through its Enabled check.
            var el = a as FrameworkElement;
            if ((bool) b.NewValue) el.Loaded += (s, e1) =>
            {
                // When both button flags are set, the preview subscription uses the right button
                // only.
                if (GetSubsribeOnPreviewEvents(el))
                {
                    if (GetMoveByRightMouse(el))
                    {
                        el.PreviewMouseRightButtonDown += StartMoving;
                        el.PreviewMouseRightButtonUp += FinishMoving;
                        el.PreviewMouseMove += MoveMovementSource;
                    }
                    else if (GetMoveByLeftMouse(el))
                    {
                        el.PreviewMouseLeftButtonDown += StartMoving;
                        el.PreviewMouseLeftButtonUp += FinishMoving;
                        el.PreviewMouseMove += MoveMovementSource;
                    }
                }
                else if (GetMoveByRightMouse(el))
                {
                    el.MouseRightButtonDown += StartMoving;
                    el.MouseRightButtonUp += FinishMoving;
                    el.MouseMove += MoveMovementSource;
                }
                // This block runs whatever the preview setting, so a left-button element always
                // gets the bubbling left handlers; it adds MouseMove only when MoveByRightMouse is
                // false.
                if (GetMoveByLeftMouse(el))
                {
                    el.MouseLeftButtonDown += StartMoving;
                    el.MouseLeftButtonUp += FinishMoving;
                    if (!GetMoveByRightMouse(el))
                        el.MouseMove += MoveMovementSource;
                }
            };
        })));
        /***********************************/

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetMoveByLeftMouse(DependencyObject obj)
        {
            return (bool)obj.GetValue(MoveByLeftMouseProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMoveByLeftMouse(DependencyObject obj, bool value)
        {
            obj.SetValue(MoveByLeftMouseProperty, value);
        }
        /// <summary>
        /// Read on Loaded to choose the subscriptions, and on every move to check that the matching
        /// button is still held.
        /// </summary>
        public static readonly DependencyProperty MoveByLeftMouseProperty = DependencyProperty.RegisterAttached("MoveByLeftMouse", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));
        /***********************************/

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetMoveByRightMouse(DependencyObject obj)
        {
            return (bool)obj.GetValue(MoveByRightMouseProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMoveByRightMouse(DependencyObject obj, bool value)
        {
            obj.SetValue(MoveByRightMouseProperty, value);
        }
        /// <summary>
        /// When both button flags are true, a move step is accepted while either button is held.
        /// </summary>
        public static readonly DependencyProperty MoveByRightMouseProperty = DependencyProperty.RegisterAttached("MoveByRightMouse", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));
        /***********************************/

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ContainerTypes GetContainerType(DependencyObject obj)
        {
            return (ContainerTypes)obj.GetValue(ContainerTypeProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetContainerType(DependencyObject obj, ContainerTypes value)
        {
            obj.SetValue(ContainerTypeProperty, value);
        }
        /// <summary>
        /// Selects what MoveMovementSource changes: Canvas.Left/Top, the Margin inside a Grid, or a
        /// Window's Left/Top.
        /// </summary>
        public enum ContainerTypes
        {
            Grid,
            Canvas,
            /// <summary>
            /// Desktop requires the element to be a Window, because the move casts it to one, and
            /// applies no scale.
            /// </summary>
            Desktop,
            // MovingHelper leaves the element where it is and only reports the movement.
            None
        }
        /// <summary>
        /// Grid is the default, so an element whose ContainerType is never set is moved through its
        /// Margin.
        /// </summary>
        public static readonly DependencyProperty ContainerTypeProperty = DependencyProperty.RegisterAttached("ContainerType", typeof(ContainerTypes), typeof(MovingHelper), new UIPropertyMetadata(ContainerTypes.Grid));
        /***********************************/

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetAllowCaptureMouse(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowCaptureMouseProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetAllowCaptureMouse(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowCaptureMouseProperty, value);
        }
        /// <summary>
        /// Defaults to true. Capturing keeps move and release events coming to the element while
        /// the pointer is outside it.
        /// </summary>
        public static readonly DependencyProperty AllowCaptureMouseProperty = DependencyProperty.RegisterAttached("AllowCaptureMouse", typeof(bool), typeof(MovingHelper), new UIPropertyMetadata(true));
        /***********************************/

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MarginRestrictionTypes GetMarginRestriction(DependencyObject obj)
        {
            return (MarginRestrictionTypes)obj.GetValue(MarginRestrictionProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMarginRestriction(DependencyObject obj, MarginRestrictionTypes value)
        {
            obj.SetValue(MarginRestrictionProperty, value);
        }
        public static readonly DependencyProperty MarginRestrictionProperty = DependencyProperty.RegisterAttached("MarginRestriction", typeof(MarginRestrictionTypes), typeof(MovingHelper), new PropertyMetadata(MarginRestrictionTypes.None));
        /***********************************/

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetSubsribeOnPreviewEvents(DependencyObject obj)
        {
            return (bool)obj.GetValue(SubsribeOnPreviewEventsProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetSubsribeOnPreviewEvents(DependencyObject obj, bool value)
        {
            obj.SetValue(SubsribeOnPreviewEventsProperty, value);
        }
        /// <summary>
        /// Read only when the element loads. With true, the tunnelling Preview events reach the
        /// element before its children, so a press on a child that handles the bubbling event still
        /// starts a drag.
        /// </summary>
        public static readonly DependencyProperty SubsribeOnPreviewEventsProperty = DependencyProperty.RegisterAttached("SubsribeOnPreviewEvents", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));
        /***********************************/

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetPublishBoolEventContinuosly(DependencyObject obj)
        {
            return (bool)obj.GetValue(PublishBoolEventContinuoslyProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetPublishBoolEventContinuosly(DependencyObject obj, bool value)
        {
            obj.SetValue(PublishBoolEventContinuoslyProperty, value);
        }
        /// <summary>
        /// When true, Moved carries each step's delta during the drag. When false, one Moved with
        /// the accumulated delta is raised on release, and only if the pointer moved.
        /// </summary>
        public static readonly DependencyProperty PublishBoolEventContinuoslyProperty = DependencyProperty.RegisterAttached("PublishBoolEventContinuosly", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));
        /***********************************/
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Func<bool> GetCondition(DependencyObject obj)
        {
            return (Func<bool>)obj.GetValue(ConditionProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCondition(DependencyObject obj, Func<bool> value)
        {
            obj.SetValue(ConditionProperty, value);
        }

        /// <summary>
        /// Optional gate checked at each press. Null allows every press; a delegate returning false
        /// makes the press start no capture and no drag.
        /// </summary>
        public static readonly DependencyProperty ConditionProperty =
            DependencyProperty.RegisterAttached("Condition", typeof (Func<bool>), typeof (MovingHelper), new PropertyMetadata(null));

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void StartMoving(object sender, MouseButtonEventArgs e)
        {
            // Enabled is checked again here because switching it off does not remove the handlers.
            if(GetEnabled(sender as UIElement) && (GetCondition(sender as UIElement) == null || GetCondition(sender as UIElement)())) {
            var el = sender as UIElement;
            if (GetAllowCaptureMouse(el))
                el.CaptureMouse();
            // Screen coordinates are used so that moving the element under the pointer does not
            // shift the reference point the next step is measured from.
            oldPoint = MousePositionProvider.GetMousePositionOnScreen();
            movementSourceDelta = new Point();
            isLeftMouseButtonPressed = true;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void MoveMovementSource(object sender, MouseEventArgs e)
        {
            var newPoint = MousePositionProvider.GetMousePositionOnScreen();
            DependencyObject element = (DependencyObject)sender;
            // A step counts only while a configured button is down and a press was accepted;
            // otherwise only oldPoint is refreshed at the end.
            if (((GetMoveByLeftMouse(element) && Mouse.LeftButton == MouseButtonState.Pressed)
                 || (GetMoveByRightMouse(element) && Mouse.RightButton == MouseButtonState.Pressed))
                && isLeftMouseButtonPressed)
            {
                isMoved = true;
                // Example: oldPoint (100,50) and newPoint (110,45) give dx 10 and dy -5; with a
                // parent scale of (2,2), Canvas.Left grows by 5 and Canvas.Top shrinks by 2.5.
                double dx = newPoint.X - oldPoint.X;
                double dy = newPoint.Y - oldPoint.Y;
                var fel = (FrameworkElement)sender;
                Point? scale = null;
                switch(GetContainerType(fel))
                {
                    case ContainerTypes.Canvas:
                        // GetScaleTransform yields the parent's scale as a point, or null.
                        // Dividing by it keeps the element under the pointer inside a zoomed
                        // container.
                        scale = (fel.Parent as Canvas)?.GetScaleTransform();
                        if(scale == null)
                        {
                            Canvas.SetLeft(fel, Canvas.GetLeft(fel) + dx);
                            Canvas.SetTop(fel, Canvas.GetTop(fel) + dy);
                        }
                        else
                        {
                            Canvas.SetLeft(fel, Canvas.GetLeft(fel) + dx / scale.Value.X);
                            Canvas.SetTop(fel, Canvas.GetTop(fel) + dy / scale.Value.Y);
                        }
                        break;
                    // Inside a Grid the element moves by shifting its Margin, scaled in the same
                    // way as on a Canvas.
                    case ContainerTypes.Grid:
                        var g = fel.Parent as Grid;
                        scale = g?.GetScaleTransform();
                        if (scale == null)
                            fel.Margin = fel.Margin.Shift(dx, dy);
                        else
                            fel.Margin = fel.Margin.Shift(dx / scale.Value.X, dy / scale.Value.Y);
                        break;
                    case ContainerTypes.Desktop:
                        ((Window) fel).Left += dx;
                        ((Window) fel).Top += dy;
                        break;
                }
                Point delta;
                // For Desktop, None, or a parent of the wrong panel type, scale stays null and the
                // raw screen delta is used.
                if (scale?.X == null) 
                    delta = new Point(dx, dy);
                else
                    delta = new Point(dx / scale.Value.X, dy / scale.Value.Y);
                movementSourceDelta = movementSourceDelta.Shift(delta);
                // Runs after every step whatever the container type, but it only inspects and
                // changes the Margin.
                MoveInMargin(fel);
                if (GetPublishBoolEventContinuosly(element) && fel != null) fel.RaiseEvent(new MovedEventArgs {RoutedEvent = MovedEvent, Delta = delta});
            }
            // Updated on every move event, accepted or not, so a later accepted step never
            // includes movement made while no button was held.
            oldPoint = newPoint;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void FinishMoving(object sender, MouseButtonEventArgs e)
        {
            var uie = sender as FrameworkElement;
            // Released whenever capture is allowed, including when the press was rejected and
            // nothing was captured.
            if (GetAllowCaptureMouse(uie))
                uie.ReleaseMouseCapture();
            isLeftMouseButtonPressed = false;
            if (isMoved)
            {
                isMoved = false;
                if (!GetPublishBoolEventContinuosly(uie) && uie != null) uie.RaiseEvent(new MovedEventArgs {RoutedEvent = MovedEvent, Delta = movementSourceDelta});
                // Marking the release as handled stops later handlers on the route, such as a
                // click, from treating the end of a drag as a click. A release without movement is
                // left unhandled.
                e.Handled = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void MoveInMargin(FrameworkElement me)
        {
            // Only LeftTop acts. For example, a Left margin of -7 is passed to ShiftMargin as a
            // shift of 7, and Top is treated in the same way; other values leave the margin as it
            // is.
            switch (GetMarginRestriction(me))
            {
                case MarginRestrictionTypes.LeftTop:
                    if (me.Margin.Left < 0)
                    {
                        me.ShiftMargin(-me.Margin.Left, 0);
                    }
                    if (me.Margin.Top < 0)
                    {
                        me.ShiftMargin(0, -me.Margin.Top);
                    }
                    break;
                case MarginRestrictionTypes.None:
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T ToMoveWindowByLeftMouse<T>(this T wnd, bool value = true) where T : Window
        {
            // SetEnabled only arranges the subscription, which reads the button flag on Loaded, so
            // this must run before the window has loaded. Passing false clears only the flag: the
            // handlers stay attached, but MoveMovementSource no longer accepts the left button.
            if (value)
            {
                SetEnabled(wnd, true);
                SetMoveByLeftMouse(wnd, true);
                SetContainerType(wnd, ContainerTypes.Desktop);
            }
            else
                SetMoveByLeftMouse(wnd, false);
            return wnd;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T ToMoveByRightMouse<T>(this T wnd, bool condition = true) where T : Window
        {
            if (condition)
            {
                // Enabled is set only when it is still false, and passing false for condition
                // changes nothing.
                if (!GetEnabled(wnd))
                    SetEnabled(wnd, true);
                SetMoveByRightMouse(wnd, true);
                SetContainerType(wnd, ContainerTypes.Desktop);
            }
            return wnd;
        }
    }
}
