using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Common.Controls.AttachedEvents;

namespace ZenreVex.DataView
{
    public static class PopupTreeHelper
    {
        /// <summary>
        /// Delay before closing after the pointer leaves. It gives the pointer time to cross the
        /// gap between an element and its popup.
        /// </summary>
        public const int BaseClosingPopupsDelaysMs = 300;

        #region DependencyProperty

        public static readonly DependencyProperty GuidProperty =
            DependencyProperty.RegisterAttached("Guid", typeof(Guid), typeof(PopupTreeHelper),
                new FrameworkPropertyMetadata(Guid.Empty));

        public static readonly DependencyProperty ParentElementProperty =
            DependencyProperty.RegisterAttached("ParentElement", typeof(DependencyObject), typeof(PopupTreeHelper),
                new PropertyMetadata(null));

        public static readonly DependencyProperty ChildPopupWindowProperty =
            DependencyProperty.RegisterAttached("ChildPopupWindow", typeof(Window), typeof(PopupTreeHelper),
                new PropertyMetadata(null));

        public static readonly DependencyProperty CreatePopupFuncProperty =
            DependencyProperty.RegisterAttached("CreatePopupFunc", typeof(Func<Window>), typeof(PopupTreeHelper),
                new PropertyMetadata(null));

        public static readonly DependencyProperty ParentDrawnElementProperty =
            DependencyProperty.RegisterAttached("ParentDrawnElement", typeof(object), typeof(PopupTreeHelper),
                new PropertyMetadata(null));

        public static readonly DependencyProperty MouseLocationWhenOpenedProperty =
            DependencyProperty.RegisterAttached("MouseLocationWhenOpened", typeof(Point), typeof(PopupTreeHelper),
                new PropertyMetadata(default(Point)));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point GetMouseLocationWhenOpened(DependencyObject obj) =>
            (Point)obj.GetValue(MouseLocationWhenOpenedProperty);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMouseLocationWhenOpened(DependencyObject obj, Point value) =>
            obj.SetValue(MouseLocationWhenOpenedProperty, value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetParentDrawnElement(DependencyObject obj) =>
            obj.GetValue(ParentDrawnElementProperty);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetParentDrawnElement(this DependencyObject obj, object value) =>
            obj.SetValue(ParentDrawnElementProperty, value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Func<Window> GetCreatePopupFunc(DependencyObject obj) =>
            (Func<Window>)obj.GetValue(CreatePopupFuncProperty);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCreatePopupFunc(DependencyObject obj, Func<Window> value) =>
            obj.SetValue(CreatePopupFuncProperty, value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Guid GetGuid(DependencyObject obj) => (Guid)obj.GetValue(GuidProperty);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetGuid(DependencyObject obj, Guid value) => obj.SetValue(GuidProperty, value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DependencyObject GetParentElement(DependencyObject obj) =>
            (DependencyObject)obj.GetValue(ParentElementProperty);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetParentElement(this DependencyObject obj, DependencyObject value) =>
            obj.SetValue(ParentElementProperty, value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Window GetChildPopupWindow(DependencyObject obj) => (Window)obj.GetValue(ChildPopupWindowProperty);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetChildPopupWindow(this DependencyObject obj, Window value) =>
            obj.SetValue(ChildPopupWindowProperty, value);

        #endregion DependencyProperty

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnMouseHovered(object sender, RoutedEventArgs e)
        {
            try
            {
                var currentElement = (UIElement)sender;

                var childPopupWindow = GetChildPopupWindow(currentElement);

                // A visible child means the popup for this element is already open; opening
                // another one would stack two popups for the same element.
                if (childPopupWindow?.IsVisible == true)
                {
                    // a child window are showed. This mean that we don't need to create or recreate new child
                    // window. It's a bit optimization.
                    return;
                }

                // Throws if no CreatePopupFunc is attached; the catch below logs it as a warning
                // instead of letting it reach the input handler.
                var popup = GetCreatePopupFunc(currentElement).Invoke();

                if (popup == null)
                    return;

                // The ID must be set before the popup is shown and before the leave handler is
                // attached, because the handler reads the popup's ID to decide what to close.
                SetGuid(currentElement, popup);

                SetParentElement(popup, currentElement);
                // The link is recorded on both the element and its hosting window.
                // CloseAllChildPopups walks ChildPopupWindow from window to popup to popup, so
                // each level must point to the next.
                SetChildPopupWindow(currentElement, popup);
                SetMouseLocationWhenOpened(popup, MouseHelper.GetMousePositionOnScreen());

                var parentWindow = currentElement.FindParentWindow();

                if (parentWindow != null)
                    SetChildPopupWindow(parentWindow, popup);

                MouseLeaveDelayed.AddMouseLeaveDelayedHandler(popup, OnMouseLeavePopup);

                popup.Show();
            }
            catch (Exception exc)
            {
                LogSessions.Main.LogExceptionUnique("in " + nameof(PopupTreeHelper) + "." + nameof(OnMouseHovered), exc, null, Level.Warning);
            }
        }

        /// <summary>
        ///     Handle mouse leave event on popup window in popup window tree.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnMouseLeavePopup(object sender, RoutedEventArgs e)
        {
            var currentElement = HitTestHelper.GetElementUnderMouse();

            var popupWnd = (Window)sender;

            var popupTreeGuid = GetGuid(popupWnd);

            if (currentElement != null)
            {
                // The pointer moved onto the element that opened this popup, so the popup stays
                // open.
                if (Equals(GetChildPopupWindow(currentElement), popupWnd))
                    // if we go to child element, do nothing.
                    return;

                var currentWindow = currentElement.FindParentWindow();

                if (currentWindow != null)
                {
                    var wndTreeGuid = GetGuid(currentWindow);

                    // The pointer moved into another window of the same tree, such as the parent
                    // popup. Only the popups below that window close, and the rest of the tree
                    // stays open.
                    if (wndTreeGuid.Equals(popupTreeGuid))
                    {
                        // if it window from the same window tree, so we going to child popup from parent window.
                        // It's because parent and child popup has same guids.
                        CloseAllChildPopups(currentWindow);
                        return;
                    }
                }
            }

            // If we mouse over any element that doesn't belong to popup window tree
            // then we hide current popup tree.
            ClosePopupsTree(popupTreeGuid);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async void OnMousLeaveRootElement(object sender, MouseEventArgs e)
        {
            var elementUnderMouse = HitTestHelper.GetElementUnderMouse();

            var rootElement = (DependencyObject)sender;

            var rootGuid = GetGuid(rootElement);

            if (elementUnderMouse == null)
            {
                // With nothing under the pointer right now, closing waits for the delay. The check
                // runs after the delay, so the tree stays open if the pointer reached the child
                // popup in the meantime.
                await ActionDelayHelper.ExecuteWithDelayAsync(
                    () => { ClosePopupsTree(rootGuid); },
                    () =>
                    {
                        // If the user has moved the mouse and not over the popup or root element
                        // then we close all related popups.
                        var currentElement = HitTestHelper.GetElementUnderMouse();

                        // Still over nothing after the delay, so closing goes ahead.
                        if (currentElement == null)
                            // Mouse now is not over any UI element.
                            return true;

                        var childPopupWindow = GetChildPopupWindow(rootElement);

                        if (childPopupWindow == null)
                            return true;

                        // Close unless the pointer is now inside the child popup.
                        return !Equals(currentElement.FindParentWindow(), childPopupWindow);
                    },
                    GetDelayMs(null, BaseClosingPopupsDelaysMs)
                );
                return;
            }

            // The element under the pointer has this root element recorded as its child popup, so
            // nothing closes.
            if (Equals(GetChildPopupWindow(elementUnderMouse), rootElement))
                return;

            var parentWindow = elementUnderMouse.FindParentWindow();

            // The pointer is in a window of the same tree, so only the popups below the root
            // close, after the delay, and only if the pointer has not reached the child popup by
            // then.
            if (parentWindow != null && GetGuid(parentWindow).Equals(rootGuid))
            {
                var childPopupWindow = GetChildPopupWindow(rootElement);

                if (childPopupWindow == null)
                    return;

                await ActionDelayHelper.ExecuteWithDelayAsync(
                    () => { CloseAllChildPopups(rootElement); },
                    () => !Equals(
                        HitTestHelper.GetElementUnderMouse()?.FindParentWindow(),
                        childPopupWindow),
                    GetDelayMs(childPopupWindow, BaseClosingPopupsDelaysMs)
                );
            }
            else
            {
                // The pointer is outside the tree. The whole tree closes after the delay unless
                // the pointer reaches the child popup first.
                var childPopupWindow = GetChildPopupWindow(rootElement);

                if (childPopupWindow == null)
                    return;

                await ActionDelayHelper.ExecuteWithDelayAsync(
                    () => { ClosePopupsTree(rootGuid); },
                    () => !Equals(
                        HitTestHelper.GetElementUnderMouse()?.FindParentWindow(),
                        childPopupWindow),
                    GetDelayMs(childPopupWindow, BaseClosingPopupsDelaysMs)
                );
            }
        }

        /// <summary>
        ///     Check if specified popup tree has an element under the mouse.
        /// </summary>
        /// <param name="popupTreeGuid">Popup window ID of popup tree</param>
        /// <returns>
        ///     <value>True</value>
        ///     if mouse is hovered popup element that is belong to popup tree
        ///     identified by popupTreeGuid argument.
        /// </returns>
        /// <remarks>
        ///     Since each tree of popups has the same GUID, we can always determine if the mouse pointer
        ///     is somewhere in the tree. This way we can solve the problem of nested popup windows.
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsMouseOverPopupTree(Guid popupTreeGuid)
        {
            // The element under the pointer counts if it carries the ID itself or if the window
            // that hosts it carries the ID, so ordinary child elements of a popup also count.
            if (!(HitTestHelper.GetElementUnderMouse() is UIElement el))
                return false;

            if (GetGuid(el) == popupTreeGuid)
                return true;

            var parentWindow = el.FindParentWindow();

            return parentWindow != null && GetGuid(parentWindow) == popupTreeGuid;
        }

        /// <summary>
        ///     Init guid.
        /// </summary>
        /// <param name="rootElement">Root element.</param>
        /// <param name="popupWindow">Popup window.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetGuid(this DependencyObject rootElement, Window popupWindow)
        {
            // The tree ID is inherited from the window that hosts the hovered element, so a popup
            // opened from inside another popup joins the same tree; only an element in a window
            // with no ID starts a new tree.
            var parentWindow = rootElement.FindParentWindow();
            Guid guid;

            if (parentWindow != null && GetGuid(parentWindow) != Guid.Empty)
                guid = GetGuid(parentWindow);
            else
                guid = Guid.NewGuid();

            // The element and its popup both get the ID. Closing a tree later matches windows by
            // this ID, so a popup tagged with a different ID would survive when its tree is
            // closed.
            SetGuid(rootElement, guid);

            // Set it for window in case we don't have parent.
            SetGuid(popupWindow, guid);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClosePopupsTree(Guid guid)
        {
            // Guid.Empty is the default for anything that was never tagged. Without this check,
            // closing an empty ID would close every untagged window.
            if (guid != Guid.Empty)
            {
                AppWindowsHelper.CloseWindows(
                    x => GetGuid(x) == guid && !PinableWindowHelper.GetIsPinned(x));
            }
        }

        /// <summary>
        ///     Close all child popup windows of parent window.
        /// </summary>
        /// <param name="el"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CloseAllChildPopupsOfParentWindow(this DependencyObject el) =>
            CloseAllChildPopups(el.FindParentWindow());

        /// <summary>
        ///     Close child popup of popup's element.
        /// </summary>
        /// <param name="obj">Popup's element.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CloseAllChildPopups(DependencyObject obj)
        {
            if (obj == null)
                return;

            var currentPopup = GetChildPopupWindow(obj);

            // Walks the chain of child popups until one has no child recorded. Pinned popups stay
            // open, but the walk still continues past them to close the popups below.
            for (; currentPopup != null; currentPopup = GetChildPopupWindow(currentPopup))
                PinableWindowHelper.CloseIfNotPinned(currentPopup);
        }

        /// <summary>
        ///     Returns the delay before closing popups.
        /// </summary>
        /// <param name="wnd"></param>
        /// <returns><see cref="BaseClosingPopupsDelaysMs" /></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetDelayMs(Window wnd, int baseDelayMs = BaseClosingPopupsDelaysMs)
        {
            // Both the window and the base delay passed in are ignored here; the base delay, 300
            // ms by default, is always returned as it stands.
            return baseDelayMs;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetDelayMs(
            double popupX,
            double popupY,
            double popupWidth,
            double popupHeight,
            Point initialMousePosition,
            Point currentMousePosition,
            int baseDelayMs
        )
        {
            // The popup bounds and mouse positions are not used; the base delay is returned as it
            // stands.
            return baseDelayMs;
        }
    }
}
