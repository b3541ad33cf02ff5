/*
 * Copies an element's rendered size into an attached Size property whenever Enabled is true, so
 * bindings can read it.
 */
using System.Windows;

namespace ZenreVex.Common
{
	public class SizeBindingHelper
	{
		public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(SizeBindingHelper), new PropertyMetadata(false, new PropertyChangedCallback(OnEnabledChanged)));

		/// <summary>
		/// Stays at (0,0) until the first write after Enabled is turned on.
		/// </summary>
		public static readonly DependencyProperty SizeProperty = DependencyProperty.RegisterAttached("Size", typeof(Size), typeof(SizeBindingHelper), new PropertyMetadata(default(Size)));

		public static bool GetEnabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(EnabledProperty);
		}

		public static void SetEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(EnabledProperty, value);
		}

		public static Size GetSize(DependencyObject obj)
		{
			return (Size)obj.GetValue(SizeProperty);
		}

		public static void SetSize(DependencyObject obj, Size value)
		{
			obj.SetValue(SizeProperty, value);
		}

		private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// The target must be a FrameworkElement, or this cast throws.
			FrameworkElement el = (FrameworkElement)d;
			el.SizeChanged -= WriteSize;
			el.Loaded -= WriteSize;
			if ((bool)e.NewValue)
			{
				el.SizeChanged += WriteSize;
				// Loaded also writes the size, which covers a first layout that raises no
				// SizeChanged. Turning the flag off removes both handlers.
				el.Loaded += WriteSize;
			}
		}

		/// <summary>
		/// One method serves both events because SizeChangedEventArgs derives from RoutedEventArgs.
		/// It records ActualWidth and ActualHeight, for example a 200 by 30 element gives
		/// Size(200,30).
		/// </summary>
		private static void WriteSize(object s, RoutedEventArgs e1)
		{
			FrameworkElement el = (FrameworkElement)s;
			SetSize(el, new Size(el.ActualWidth, el.ActualHeight));
		}
	}
}
