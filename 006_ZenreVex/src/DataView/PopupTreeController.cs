/*
 * Turns a WPF element into the root of a hover popup tree. Each constructor stores the
 * popup-creating function on the element, enables hover detection, routes hover to PopupTreeHelper
 * and sends mouse leave to the helper's root handler.
 */
using System;
using System.Windows;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class PopupTreeController
    {
        readonly Func<Window> getPopupWindow;

        public PopupTreeController(UIElement el, Func<Window> getPopupWindowFunc, int mouseHoverDelayMs = 0)
        {
            PopupTreeHelper.SetCreatePopupFunc(el, getPopupWindowFunc);
            MouseHovering.SetEnable(el, true);
            MouseHovering.AddMouseHoverHandler(el, PopupTreeHelper.OnMouseHovered);
            // A delay of 0 leaves the hover delay at whatever MouseHovering uses by default.
            if (mouseHoverDelayMs != 0)
                MouseHovering.SetDelayMs(el, mouseHoverDelayMs);
            el.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;
        }

        public PopupTreeController(FrameworkContentElement el, Func<Window> getPopupWindowFunc, int mouseHoverDelayMs = 0)
        {
            PopupTreeHelper.SetCreatePopupFunc(el, getPopupWindowFunc);
            MouseHovering.SetEnable(el, true);
            MouseHovering.AddMouseHoverHandler(el, PopupTreeHelper.OnMouseHovered);
            if (mouseHoverDelayMs != 0)
                MouseHovering.SetDelayMs(el, mouseHoverDelayMs);
            el.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;
        }
    }
}
