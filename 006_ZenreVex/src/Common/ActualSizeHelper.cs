/*
 * Lets an IActualSizeObserver attached to a FrameworkElement receive the element's ActualHeight
 * and ActualWidth each time the element's size changes.
 */
using System.Windows;

namespace ZenreVex.Common
{
	public class ActualSizeHelper
	{
		public static readonly DependencyProperty ActualSizeObserverProperty =
			DependencyProperty.RegisterAttached("ActualSizeObserver", typeof(IActualSizeObserver), typeof(ActualSizeHelper),
				new PropertyMetadata(null, OnActualSizeObserverChanged));

		public static IActualSizeObserver GetActualSizeObserver(DependencyObject obj)
		{
			return (IActualSizeObserver)obj.GetValue(ActualSizeObserverProperty);
		}

		public static void SetActualSizeObserver(DependencyObject obj, IActualSizeObserver value)
		{
			obj.SetValue(ActualSizeObserverProperty, value);
		}

		private static void OnActualSizeObserverChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			FrameworkElement el = obj as FrameworkElement;
			IActualSizeObserver observer = GetActualSizeObserver(obj);

			if (observer != null)
			{
				// The handler captures the observer read just above. Values are copied only when
				// SizeChanged fires, so the observer holds nothing until the element's next layout
				// pass or resize.
				el.SizeChanged += delegate (object s, SizeChangedEventArgs e1)
				{
					observer.ActualHeight = el.ActualHeight;
					observer.ActualWidth = el.ActualWidth;
				};
			}
		}
	}
}
