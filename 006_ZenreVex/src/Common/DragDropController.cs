using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Implements drag & drop using attached properties.
    /// </summary>
    public class DragDropController
    {
        /// <summary>
        /// <see cref="DependencyProperty"/> for the IsDragSource attached property.
        /// </summary>
        public static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(DragDropController),
                new PropertyMetadata(false, IsDragSourceChanged));

        /// <summary>
        /// Gets the Is drag source.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>Value.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetIsDragSource(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDragSourceProperty);
        }

        /// <summary>
        /// Sets the is drag source.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="value">The value.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetIsDragSource(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDragSourceProperty, value);
        }

        /// <summary>
        /// <see cref="DependencyProperty"/> for the AdornerTemplate attached property.
        /// </summary>
        public static readonly DependencyProperty AdornerTemplateProperty =
            DependencyProperty.RegisterAttached("AdornerTemplate", typeof(DataTemplate), typeof(DragDropController));

        /// <summary>
        /// Gets the adorner template.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>Value.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DataTemplate GetAdornerTemplate(DependencyObject obj)
        {
            return (DataTemplate)obj.GetValue(AdornerTemplateProperty);
        }

        /// <summary>
        /// Sets the adorner template.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="value">The value.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetAdornerTemplate(DependencyObject obj, DataTemplate value)
        {
            obj.SetValue(AdornerTemplateProperty, value);
        }

        /// <summary>
        /// <see cref="DependencyProperty"/> for the IsDropTarget attached property.
        /// </summary>
        public static readonly DependencyProperty IsDropTargetProperty =
            DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(DragDropController),
                new PropertyMetadata(false, IsDropTargetChanged));

        /// <summary>
        /// Gets the Is drop target.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>Value.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetIsDropTarget(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDropTargetProperty);
        }

        /// <summary>
        /// Sets the is drop target.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="value">The value.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetIsDropTarget(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDropTargetProperty, value);
        }

        /// <summary>
        /// <see cref="DependencyProperty"/> for the IsDragging attached property.
        /// </summary>
        public static readonly DependencyProperty IsDraggingProperty =
            DependencyProperty.RegisterAttached("IsDragging", typeof(bool), typeof(DragDropController), new PropertyMetadata(false));

        /// <summary>
        /// Gets the is dragging.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>Value.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetIsDragging(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDraggingProperty);
        }

        /// <summary>
        /// Sets the is dragging.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="value">The value.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetIsDragging(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDraggingProperty, value);
        }

        /// <summary>
        /// <see cref="DependencyProperty"/> for the AdornerTemplateConverter attached property.
        /// </summary>
        public static readonly DependencyProperty AdornerTemplateConverterProperty =
            DependencyProperty.RegisterAttached("AdornerTemplateConverter", typeof(AdornerTemplateConverter),
                typeof(DragDropController));

        /// <summary>
        /// Gets the adorner template converter.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>Value.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static AdornerTemplateConverter GetAdornerTemplateConverter(DependencyObject obj)
        {
            return (AdornerTemplateConverter)obj.GetValue(AdornerTemplateConverterProperty);
        }

        /// <summary>
        /// Sets the adorner template converter.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="value">The value.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetAdornerTemplateConverter(DependencyObject obj, AdornerTemplateConverter value)
        {
            obj.SetValue(AdornerTemplateConverterProperty, value);
        }

        /// <summary>
        /// <see cref="DependencyProperty"/> for the RoutingStrategyProperty attached property.
        /// </summary>
        public static readonly DependencyProperty RoutingStrategyProperty =
            DependencyProperty.RegisterAttached("RoutingStrategy", typeof(RoutingStrategy), typeof(DragDropController),
                new PropertyMetadata(RoutingStrategy.Bubble));

        /// <summary>
        /// Gets the routing strategy.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>Routing strategy.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static RoutingStrategy GetRoutingStrategy(DependencyObject obj)
        {
            return (RoutingStrategy)obj.GetValue(RoutingStrategyProperty);
        }

        /// <summary>
        /// Sets the routing strategy.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="value">The value.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetRoutingStrategy(DependencyObject obj, RoutingStrategy value)
        {
            obj.SetValue(RoutingStrategyProperty, value);
        }

        /// <summary>
        /// IsDropTargetProperty changed.
        /// </summary>
        /// <param name="a">Source of the event.</param>
        /// <param name="c">Event arguments.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void IsDropTargetChanged(DependencyObject a, DependencyPropertyChangedEventArgs c)
        {
            var targetElement = a as FrameworkElement;
            // The change to true attaches handlers; resetting to false clears AllowDrop and
            // detaches them, so each element holds at most one set.
            if (targetElement != null)
            {
                targetElement.AllowDrop = Equals(c.NewValue, true);
                targetElement.Drop -= HandleDrop;
                targetElement.DragOver -= HandleDragOver;
                if (Equals(c.NewValue, true))
                {
                    targetElement.Drop += HandleDrop;
                    targetElement.DragOver += HandleDragOver;
                }
            }
        }

        /// <summary>
        /// Handles the drag over a drop target.
        /// </summary>
        /// <param name="a">Source of the event.</param>
        /// <param name="c">Event arguments.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void HandleDragOver(object a, DragEventArgs c)
        {
            // Moves the preview here too, because a target that sets Handled stops the
            // window-level DragOver handler from running.
            var element = a as FrameworkElement;
            if (_dragInfo != null)
            {
                ShowDraggedAdorner(c.GetPosition(_topWindow));
                // Data that depends on the drop target is updated before CanDrop is asked, so the
                // answer can reflect the element currently under the cursor.
                _dragInfo.GetDatasDependantOnDropTarget().ForEach(x => x.OnDragOver(element));
                if (DragDropCastHelper.CanDrop(element.DataContext, _dragInfo))
                {
                    c.Effects = DragDropEffects.Move;
                    // Handled is set only when a drop is allowed; otherwise the event bubbles to
                    // the window handler, which reports None.
                    c.Handled = true;
                }
                else
                {
                    c.Effects = DragDropEffects.None;
                }
            }
        }

        /// <summary>
        /// Handles the drop.
        /// </summary>
        /// <param name="a">Source of the event.</param>
        /// <param name="c">Event arguments.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void HandleDrop(object a, DragEventArgs c)
        {
            // Drops are accepted only while this controller's own drag is active; drags from other
            // sources are ignored.
            if (_dragSource != null)
            {
                HideDraggedAdorner();
                var targetElement = a as FrameworkElement;
                if (_dragInfo != null)
                {
                    _dragInfo.DropPoint = c.GetPosition(targetElement);
                    if (targetElement is ScrollViewer)
                    {
                        // GetPosition is relative to the visible viewport, so the scroll offsets
                        // are added to give a position in content coordinates. Example: viewport
                        // point (10, 20) with offsets (0, 300) becomes (10, 320).
                        _dragInfo.DropPoint = _dragInfo.DropPoint.Shift(targetElement.Cast<ScrollViewer>().ContentHorizontalOffset, targetElement.Cast<ScrollViewer>().ContentVerticalOffset);
                    }
                    if (DragDropCastHelper.CanDrop(targetElement.DataContext, _dragInfo))
                    {
                        DragDropCastHelper.Drop(targetElement.DataContext, _dragInfo);
                        c.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// The topwindow
        /// </summary>
        private static Window _topWindow;


        /// <summary>
        /// The mousedownpoint
        /// </summary>
        private static Point _mousedownpoint;
        /// <summary>
        /// The mousedrophandlingpoint
        /// </summary>
        private static Point _mousedrophandlingpoint;

        /// <summary>
        /// The draginfo
        /// </summary>
        private static DragInfo _dragInfo;

        /// <summary>
        /// The dragadorner.
        /// </summary>
        private static DraggedAdorner _dragAdorner;
        /// <summary>
        /// The dragsource.
        /// </summary>
        private static FrameworkElement _dragSource;
        /// <summary>
        /// The adorner offset.
        /// </summary>
        private static Point _adornerOffset;
        /// <summary>
        /// The windowallowdrop
        /// </summary>
        private static bool _windowAllowDrop;
        /// <summary>
        /// The isdrag.
        /// </summary>
        private static bool _isDrag = false;

        /// <summary>
        /// Handles the StartDrag from source element.
        /// </summary>
        /// <param name="source">FrameworkElement source.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void StartDrag(FrameworkElement source)
        {
            // Re-entry guard: DoDragDrop below runs a nested message loop, so a second
            // DragInitiated arriving during the drag must not restart it or overwrite the shared
            // static state.
            if (_isDrag) return;
            _isDrag = true;
            _dragSource = source;
            _topWindow = Window.GetWindow(_dragSource);
            // The window's own AllowDrop is saved so it can be restored after the drag; it is
            // forced on so the window-level DragEnter/DragOver handlers receive events and can
            // move the preview anywhere in the window.
            _windowAllowDrop = _topWindow.AllowDrop;
            _topWindow.AllowDrop = true;
            _mousedownpoint = Mouse.GetPosition(_topWindow);
            _mousedrophandlingpoint = Mouse.GetPosition(_dragSource);
            _dragInfo = DragDropCastHelper.GetDragData(_dragSource.DataContext);
            if (_dragInfo != null)
            {
                SetIsDragging(_dragSource, true);
                _topWindow.DragEnter += HandleDragEnterForAdorner;
                _topWindow.DragOver += HandleDragOverForAdorner;
                _topWindow.DragLeave += HandleDragLeaveForAdorner;
                try
                {
                    // Blocks until the drop or cancel completes; HandleDrop and the DragOver
                    // handlers run inside this call, which is why _dragInfo stays set until after
                    // it returns.
                    DragDrop.DoDragDrop(_dragSource, _dragInfo, DragDropEffects.All);
                    // The preview is hidden here as well as in HandleDrop, because a cancelled
                    // drag or a drop outside any target never reaches HandleDrop.
                    HideDraggedAdorner();
                }
                catch (Exception exc)
                {
                    LogSessions.Main.LogException("in DrapDropController.StartDrag", exc);
                }
                // Handlers are detached even when DoDragDrop throws, since the catch above
                // swallows the exception; otherwise every later drag would stack another set of
                // handlers on the window.
                _topWindow.DragEnter -= HandleDragEnterForAdorner;
                _topWindow.DragOver -= HandleDragOverForAdorner;
                _topWindow.DragLeave -= HandleDragLeaveForAdorner;
                _dragInfo = null;
            }
            // Runs also when no drag data was produced, so AllowDrop is restored and IsDragging
            // cleared on both paths.
            _topWindow.AllowDrop = _windowAllowDrop;
            SetIsDragging(_dragSource, false);
            _isDrag = false;
        }

        /// <summary>
        /// Handles the DragEnter for adorner.
        /// </summary>
        /// <param name="sender">Object sender.</param>
        /// <param name="e">DragEventArgs e.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void HandleDragEnterForAdorner(object sender, DragEventArgs e)
        {
            ShowDraggedAdorner(e.GetPosition(_topWindow));
            // Entering the window reports All so the drag is not shown as refused before a
            // target's own DragOver decides.
            e.Effects = DragDropEffects.All;
            e.Handled = true;
        }

        /// <summary>
        /// Handles the DragOver for adorner.
        /// </summary>
        /// <param name="sender">Object sender.</param>
        /// <param name="e">DragEventArgs e.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void HandleDragOverForAdorner(object sender, DragEventArgs e)
        {
            ShowDraggedAdorner(e.GetPosition(_topWindow));
            // Over areas that are not drop targets, the window reports None so no drop happens
            // there.
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        /// <summary>
        /// Handles the DragLeave for adorner.
        /// </summary>
        /// <param name="sender">Object sender.</param>
        /// <param name="e">DragEventArgs e.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void HandleDragLeaveForAdorner(object sender, DragEventArgs e)
        {
            // Marked handled so moving between children of the window does not bubble DragLeave
            // further.
            e.Handled = true;
        }


        /// <summary>
        /// Shows the DraggedAdorner..
        /// </summary>
        /// <param name="currentPosition">Current position of mouse.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ShowDraggedAdorner(Point currentPosition)
        {
            // The preview is created lazily on the first drag event and reused while dragging;
            // with no adorner template for the source nothing is shown, and this check repeats on
            // every event.
            if (_dragAdorner == null)
            {
                var template = GetAdornerTemplate(_dragSource, _dragInfo);
                if (template == null)
                {
                    return;
                }
                // The adorner layer is looked up from the window's content, so the content must be
                // a FrameworkElement placed under an adorner decorator.
                var adornerLayer = AdornerLayer.GetAdornerLayer(_topWindow.Content as FrameworkElement);
                _dragAdorner = new DraggedAdorner(_dragSource.DataContext, template, _dragSource, adornerLayer);
            }
            // The preview keeps the grab point's horizontal offset inside the source and is
            // centred on it. Example: cursor X 300, press X 280, grab X 40, preview width 100
            // gives 300 - 280 + 40 - 50 = 10.
            var leftMin = currentPosition.X - _mousedownpoint.X + _mousedrophandlingpoint.X - _dragAdorner.ActualWidth / 2;
            // The vertical position follows cursor movement since the press, shifted 15 below;
            // _adornerOffset is never assigned here, so it adds its default of zero.
            _dragAdorner.SetPosition(leftMin, currentPosition.Y - _mousedownpoint.Y + _adornerOffset.Y + 15);
        }

        /// <summary>
        /// Hides the DraggedAdorner.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void HideDraggedAdorner()
        {
            if (_dragAdorner != null)
            {
                _dragAdorner.Detach();
                _dragAdorner = null;
            }
        }

        /// <summary>
        /// Gets the adorner template.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="dragInfo">The drag info.</param>
        /// <returns>Value.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static DataTemplate GetAdornerTemplate(DependencyObject d, DragInfo dragInfo)
        {
            // A converter set on the element takes precedence over the plain AdornerTemplate.
            if (GetAdornerTemplateConverter(d) != null)
            {
                return GetAdornerTemplateConverter(d).Convert(dragInfo);
            }
            else
            {
                return GetAdornerTemplate(d);
            }
        }

        /// <summary>
        /// IsDragSourceProperty changed.
        /// </summary>
        /// <param name="a">Source of the event.</param>
        /// <param name="c">Event arguments.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void IsDragSourceChanged(DependencyObject a, DependencyPropertyChangedEventArgs c)
        {
            // Runs on any change of the value and removes the pair of handlers; only true adds
            // them back, so each element holds at most one pair and false stops the drag.
            StartDragEvent.RemoveDragInitiatedrHandler(a, HandleDragInitiated);
            (a as UIElement)?.RemoveHandler(StartDragEvent.PreviewDragInitiatedEvent, (RoutedEventHandler)HandleDragInitiatedPreview);
            if (Equals(c.NewValue, true))
            {
                StartDragEvent.SetEnabled(a, true);
                StartDragEvent.AddDragInitiatedHandler(a, HandleDragInitiated);
                StartDragEvent.AddPreviewDragInitiatedHandler(a, HandleDragInitiatedPreview);
            }
        }

        /// <summary>
        /// Handles the DragInitiated event of DependencyObject.
        /// </summary>
        /// <param name="d">Dependency object.</param>
        /// <param name="e">Routed event arguments.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void HandleDragInitiated(object d, RoutedEventArgs e)
        {
            // Bubble, the default, starts the drag on the bubbling event; Tunnel uses the preview
            // event instead, so exactly one of the two handlers acts for a given element.
            if (GetRoutingStrategy(d as DependencyObject) == RoutingStrategy.Bubble)
            {
                StartDrag(d.Cast<FrameworkElement>());
                e.Handled = true;
            }
        }

        /// <summary>
        /// Handles the PreviewDragInitiated event of DependencyObject with PreviewStrategy.
        /// </summary>
        /// <param name="a">Dependency object.</param>
        /// <param name="c">Routed event arguments.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void HandleDragInitiatedPreview(object a, RoutedEventArgs c)
        {
            if (GetRoutingStrategy(a as DependencyObject) == RoutingStrategy.Tunnel)
            {
                StartDrag(a.Cast<FrameworkElement>());
                c.Handled = true;
            }
        }
    }
}
