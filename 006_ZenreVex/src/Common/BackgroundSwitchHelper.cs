/*
 * Swaps an element's background on hover. Once SecondaryBackground is set, MouseEnter animates the
 * background to SecondaryBackground and MouseLeave animates it back to InitialBackground.
 * InitialBackground has no change callback and is only read on leave, so it has to be set
 * alongside SecondaryBackground.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using Common;

namespace ZenreVex.Common
{
	public class BackgroundSwitchHelper
	{
		/// <summary>
		/// Setting this property on its own attaches no handlers.
		/// </summary>
		public static readonly DependencyProperty InitialBackgroundProperty =
			DependencyProperty.RegisterAttached("InitialBackground", typeof(Brush), typeof(BackgroundSwitchHelper),
				new PropertyMetadata());

		public static readonly DependencyProperty SecondaryBackgroundProperty =
			DependencyProperty.RegisterAttached("SecondaryBackground", typeof(Brush), typeof(BackgroundSwitchHelper),
				new PropertyMetadata(null, OnSecondaryBackgroundChanged));

		public static Brush GetInitialBackground(DependencyObject obj)
		{
			return (Brush)obj.GetValue(InitialBackgroundProperty);
		}

		public static void SetInitialBackground(DependencyObject obj, Brush value)
		{
			obj.SetValue(InitialBackgroundProperty, value);
		}

		public static Brush GetSecondaryBackground(DependencyObject obj)
		{
			return (Brush)obj.GetValue(SecondaryBackgroundProperty);
		}

		public static void SetSecondaryBackground(DependencyObject obj, Brush value)
		{
			obj.SetValue(SecondaryBackgroundProperty, value);
		}

		/// <summary>
		/// Runs on every change of SecondaryBackground, including a change back to null. Each run
		/// subscribes both handlers once more.
		/// </summary>
		private static void OnSecondaryBackgroundChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			(obj as FrameworkElement).MouseEnter += OnMouseEnter;
			(obj as FrameworkElement).MouseLeave += OnMouseLeave;
		}

		private static void OnMouseLeave(object sender, MouseEventArgs e)
		{
			// Both brushes are read at event time, so a later change to either attached value
			// takes effect on the next enter or leave without resubscribing.
			sender.Cast<UIElement>().AnimateBackground(GetInitialBackground(sender as UIElement), 300);
		}

		private static void OnMouseEnter(object sender, MouseEventArgs e)
		{
			sender.Cast<UIElement>().AnimateBackground(GetSecondaryBackground(sender as UIElement), 300);
		}
	}
}
