/*
 * Attached properties for scrolling. EnableScrollingToUpBinding hooks ScrollChanged so that
 * IsScrolledToUp follows whether the vertical offset is at the top. Setting IsScrolledToUp to true
 * from outside scrolls the viewer to the top. A static flag separates writes made by the scroll
 * handler from outside writes, so the handler's own updates do not cause another ScrollToTop.
 * UseHorizontalScrolling makes Shift plus the mouse wheel scroll sideways.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using Common;
using Common.Annotations;

namespace ZenreVex.Common
{
    public class ScrollViewerHelper
    {
        static ScrollViewerHelper()
        {
            EnableScrollingToUpBindingProperty =
                DependencyProperty.RegisterAttached("EnableScrollingToUpBinding", typeof(bool), typeof(ScrollViewerHelper), new PropertyMetadata(false, SetIsScrolledTo));

            // The default is true, which matches a new viewer at offset 0. Because of that
            // default, setting true on an untouched element is no change and does not scroll.
            IsScrolledToUpProperty = DependencyProperty.RegisterAttached("IsScrolledToUp",
                typeof(bool),
                typeof(ScrollViewerHelper),
                new PropertyMetadata(true,
                    NotifyClass));

            // This callback does not check the new value, so any change, including to false, hooks
            // another wheel handler.
            UseHorizontalScrollingProperty =
                DependencyProperty.RegisterAttached("UseHorizontalScrolling", typeof(bool), typeof(ScrollViewerHelper), new PropertyMetadata(false,
                    (d, e) =>
                    {
                        FrameworkElement el = d as FrameworkElement;

                        if (el == null)
                            throw new ArgumentException("Element is not an FrameworkElement");

                        el.PreviewMouseWheel += (sender, args) =>
                        {
                            // Only Shift alone matches. Shift with Ctrl, for example, leaves
                            // normal wheel handling in place.
                            if (Keyboard.Modifiers == ModifierKeys.Shift)
                            {
                                // The ScrollViewer is looked up through FindChild on each wheel
                                // event. If none is found, the event is left unhandled.
                                ScrollViewer scroller = el.FindChild<ScrollViewer>();
                                if (scroller == null)
                                    return;

                                // A positive Delta (wheel turned away from the user, usually 120
                                // per notch) scrolls one line left. A negative Delta scrolls one
                                // line right.
                                if (args.Delta >= 0)
                                    scroller.LineLeft();

                                else
                                    scroller.LineRight();

                                // Marking the preview event handled keeps the bubbling MouseWheel
                                // handlers from also scrolling vertically.
                                args.Handled = true;
                            }
                        };
                    }));
        }

        public static readonly DependencyProperty EnableScrollingToUpBindingProperty;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetEnableScrollingToUpBinding(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableScrollingToUpBindingProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetEnableScrollingToUpBinding(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableScrollingToUpBindingProperty, value);
        }

        public static readonly DependencyProperty IsScrolledToUpProperty;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetIsScrolledToUp(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsScrolledToUpProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetIsScrolledToUp(DependencyObject obj, bool value)
        {
            obj.SetValue(IsScrolledToUpProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void NotifyClass(DependencyObject a, DependencyPropertyChangedEventArgs c)
        {
            // This assumes the property is set on a ScrollViewer. On any other element the cast
            // throws InvalidCastException.
            if (!_isFromScrolling && (bool)c.NewValue)
                ((ScrollViewer)a).ScrollToTop();
        }

        /// <summary>
        /// The flag is shared by every ScrollViewer, which holds up because all of these handlers
        /// run on the UI thread one at a time.
        /// </summary>
        private static bool _isFromScrolling;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void SetIsScrolledTo(DependencyObject a, DependencyPropertyChangedEventArgs c)
        {
            // Only a change to true hooks ScrollChanged, and each such change hooks another
            // handler.
            if (!(bool)c.NewValue)
                return;

            ((ScrollViewer)a).ScrollChanged += (sender, args) =>
            {
                // The flag is raised before the write so NotifyClass sees the change came from
                // scrolling and does not call ScrollToTop again.
                _isFromScrolling = true;

                ScrollViewer scrollViewer = (ScrollViewer)sender;

                // An offset near zero (tolerance argument 1e-05) counts as the top, so small
                // fractional offsets from layout still read as scrolled up.
                SetIsScrolledToUp(scrollViewer, scrollViewer.VerticalOffset.IsAlmostZero(1e-05));

                _isFromScrolling = false;
            };
        }
        
        /// <summary>
        /// This accessor takes an ItemsControl, while the change callback accepts any
        /// FrameworkElement.
        /// </summary>
        [PublicAPI]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetUseHorizontalScrolling(ItemsControl element, bool value)
        {
            element.SetValue(UseHorizontalScrollingProperty, value);
        }
        [PublicAPI]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetUseHorizontalScrolling(ItemsControl element)
        {
            return (bool)element.GetValue(UseHorizontalScrollingProperty);
        }
        public static readonly DependencyProperty UseHorizontalScrollingProperty;
    }
}
