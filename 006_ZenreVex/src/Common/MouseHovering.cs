/*
 * Raises a bubbling MouseHover routed event once the pointer has stayed over an element for
 * DelayMs milliseconds, unless a mouse button was pressed on the element first. Setting Enable
 * subscribes MouseEnter and MouseLeave. MouseEnter records the element in shared static state,
 * listens for PreviewMouseDown and starts a one-shot DispatcherTimer tagged with that element. A
 * press during the wait sets MousePressedUntilHoverEvent, which makes the tick skip the event and
 * reset the flag. Because capturedSource and hasMouseEntered are static, only the most recently
 * entered element can raise the event.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using Common;
using Common.Infrastracture;

namespace ZenreVex.Common
{
	public class MouseHovering
	{
		/// <summary>
		/// The <c>MouseHover</c> attached event
		/// </summary>
		public static readonly RoutedEvent MouseHoverEvent;

		/// <summary>
		/// The <c>Enable</c> attached dependency property
		/// </summary>
		public static readonly DependencyProperty EnableProperty;

		/// <summary>
		/// The <c>DelayMs</c> attached dependency property
		/// </summary>
		public static readonly DependencyProperty DelayMsProperty;

		/// <summary>
		/// Set to true by a mouse press between entering and the timer tick. It suppresses that one
		/// hover event and is cleared again by the tick or by the next enter.
		/// </summary>
		public static readonly DependencyProperty MousePressedUntilHoverEventProperty;

		/// <summary>
		/// Adds a <c>MouseHover</c> attached event handler
		/// </summary>
		/// <param name="d"></param>
		/// <param name="handler"></param>
		public static void AddMouseHoverHandler(DependencyObject d, RoutedEventHandler handler)
		{
			// A DependencyObject that is neither a UIElement nor a ContentElement is ignored
			// without error.
			if (d is UIElement)
				(d as UIElement).AddHandler(MouseHoverEvent, handler);
			else if (d is ContentElement)
				(d as ContentElement).AddHandler(MouseHoverEvent, handler);
		}

		/// <summary>
		/// Removes a <c>MouseHover</c> attached event handler
		/// </summary>
		/// <param name="d"></param>
		/// <param name="handler"></param>
		public static void RemoveMouseHoverHandler(DependencyObject d, RoutedEventHandler handler)
		{
			if (d is UIElement)
				(d as UIElement).RemoveHandler(MouseHoverEvent, handler);
			else if (d is ContentElement)
				(d as FrameworkContentElement).RemoveHandler(MouseHoverEvent, handler);
		}

		public static bool GetEnable(DependencyObject obj)
		{
			return (bool)obj.GetValue(EnableProperty);
		}

		public static void SetEnable(DependencyObject obj, bool value)
		{
			obj.SetValue(EnableProperty, value);
		}

		public static int GetDelayMs(DependencyObject obj)
		{
			return (int)obj.GetValue(DelayMsProperty);
		}

		public static void SetDelayMs(DependencyObject obj, int value)
		{
			obj.SetValue(DelayMsProperty, value);
		}

		public static bool GetMousePressedUntilHoverEvent(DependencyObject obj)
		{
			return (bool)obj.GetValue(MousePressedUntilHoverEventProperty);
		}

		public static void SetMousePressedUntilHoverEvent(DependencyObject obj, bool value)
		{
			obj.SetValue(MousePressedUntilHoverEventProperty, value);
		}

		/// <summary>
		/// Registers the routed event and the three attached properties. These read-only fields are
		/// assigned only here.
		/// </summary>
		static MouseHovering()
		{
			MouseHoverEvent = EventManager.RegisterRoutedEvent(
				"MouseHover", RoutingStrategy.Bubble,
				typeof(RoutedEventHandler), typeof(MouseHovering));

			EnableProperty = DependencyProperty.RegisterAttached(
				"Enable", typeof(bool), typeof(bool),
				new UIPropertyMetadata(false, OnEnableChanged));

			// The default of 100 is turned into a 100 ms TimeSpan in MouseEnter.
			DelayMsProperty = DependencyProperty.RegisterAttached(
				"DelayMs", typeof(int), typeof(MouseHovering),
				new UIPropertyMetadata(100));

			MousePressedUntilHoverEventProperty = DependencyProperty.RegisterAttached(
				"MousePressedUntilHoverEvent", typeof(bool), typeof(MouseHovering),
				new PropertyMetadata(false));
		}

		/// <summary>
		/// The new value is read through GetEnable. A false removes the handlers that a true added.
		/// Objects that are neither UIElement nor ContentElement throw in both directions.
		/// </summary>
		private static void OnEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (GetEnable(d))
			{
				if (d is UIElement)
				{
					UIElement element = (UIElement)d;
					element.MouseEnter += MouseEnter;
					element.MouseLeave += MouseLeave;
				}
				else if (d is ContentElement)
				{
					ContentElement element = (ContentElement)d;
					element.MouseEnter += MouseEnter;
					element.MouseLeave += MouseLeave;
				}
				else
					throw new InvalidOperationException(string.Format(
						"Can't add handlers to {0}", d.GetType()));
			}
			else
			{
				if (d is UIElement)
				{
					UIElement element = (UIElement)d;
					element.MouseEnter -= MouseEnter;
					element.MouseLeave -= MouseLeave;
				}
				else if (d is ContentElement)
				{
					ContentElement element = (ContentElement)d;
					element.MouseEnter -= MouseEnter;
					element.MouseLeave -= MouseLeave;
				}
				else
					throw new InvalidOperationException(string.Format(
						"Can't remove handlers to {0}", d.GetType()));
			}
		}

		/// <summary>
		/// Shared by all enabled elements: it holds the adapter for the element entered most
		/// recently and is replaced on each MouseEnter.
		/// </summary>
		static UIContentElementAdapter capturedSource;
		/// <summary>
		/// True between a MouseEnter and the next MouseLeave of any enabled element.
		/// </summary>
		static bool hasMouseEntered;

		static void MouseEnter(object sender, MouseEventArgs e)
		{
			hasMouseEntered = true;

			if (sender is UIElement)
				capturedSource = new UIContentElementAdapter((UIElement)sender);
			else if (sender is ContentElement)
				capturedSource = new UIContentElementAdapter((ContentElement)sender);

			// Listening starts here so that a press during the delay is seen. The handler is
			// removed again on press, on tick or on leave.
			capturedSource.AddPreviewMouseDown(OnPreviewMouseDown);

			// Clears a flag left over from an earlier pass, so a fresh hover is not suppressed.
			MouseHovering.SetMousePressedUntilHoverEvent(capturedSource.Element, false);

			// A new timer is created on each enter, with DelayMs as its interval.
			DispatcherTimer timer = new DispatcherTimer(new TimeSpan(0, 0, 0, 0,
				GetDelayMs(capturedSource.Element)), DispatcherPriority.Send, OnHoverTimerTick,
				Application.Current.Dispatcher);
			// The tag lets the tick tell whether the pointer has since entered another element.
			timer.Tag = capturedSource.Element;
			timer.Start();
		}

		static void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			// Only a press on the currently captured element counts, and only while the pointer is
			// still inside it.
			if (Object.Equals(sender, capturedSource.Element) && hasMouseEntered)
			{
				MouseHovering.SetMousePressedUntilHoverEvent(sender as DependencyObject, true);
				capturedSource.RemovePreviewMouseDown(OnPreviewMouseDown);
			}
		}

		static void OnHoverTimerTick(object sender, EventArgs e)
		{
			DispatcherTimer timer = sender as DispatcherTimer;
			// Stopping on the first tick makes every timer fire at most once.
			timer.Stop();
			if (capturedSource == null)
				return;
			// A tag that differs from the current capture means another element was entered after
			// this timer started, so the tick does nothing.
			if (timer.Tag.Equals(capturedSource.Element) && capturedSource != null)
			{
				capturedSource.RemovePreviewMouseDown(OnPreviewMouseDown);

				// The pointer left before the delay ran out, so no event is raised.
				if (!hasMouseEntered)
					return;

				// The event is raised through the adapter, with the adapter as its source. If a
				// press came during the wait, only the flag is reset.
				if (!GetMousePressedUntilHoverEvent(capturedSource.Element))
					capturedSource.RaiseEvent(new RoutedEventArgs(MouseHoverEvent, capturedSource));
				else
					MouseHovering.SetMousePressedUntilHoverEvent(capturedSource.Element, false);
			}
		}

		static void MouseLeave(object sender, MouseEventArgs e)
		{
			// capturedSource stays set after leave. The pending tick relies on this flag to drop
			// the hover.
			hasMouseEntered = false;

			if (sender is UIElement)
				sender.Cast<UIElement>().PreviewMouseDown -= OnPreviewMouseDown;
			else if (sender is ContentElement)
				(sender as ContentElement).PreviewMouseDown -= OnPreviewMouseDown;
		}
	}
}
