/*
 * Uses an attached Enable flag to make a UIElement fade its opacity down to 0.3 when it becomes
 * disabled and back to 1 when it is enabled again, with an exponential ease-in-out.
 */
using System.Windows;
using System.Windows.Media.Animation;

using Common;

namespace ZenreVex.Common
{
	public class AnimateOpacityOnDisabled
	{
		public static readonly DependencyProperty EnableProperty =
			DependencyProperty.RegisterAttached("Enable", typeof(bool), typeof(AnimateOpacityOnDisabled),
				new PropertyMetadata(false, OnEnableChanged));

		public static bool GetEnable(DependencyObject obj)
		{
			return (bool)obj.GetValue(EnableProperty);
		}

		public static void SetEnable(DependencyObject obj, bool value)
		{
			obj.SetValue(EnableProperty, value);
		}

		private static void OnEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Only a change to true subscribes. Setting the flag back to false leaves the
			// IsEnabledChanged handler in place.
			if ((bool)e.NewValue)
			{
				var control = d as UIElement;
				control.IsEnabledChanged += OnIsEnableChanged;
			}
		}

		private static void OnIsEnableChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// NewValue here is the element's new IsEnabled value. Both directions use the same 300
			// duration and easing.
			if (!(bool)e.NewValue)
			{
				sender.Cast<UIElement>().AnimateOpacity(0.3, 300, new ExponentialEase { EasingMode = EasingMode.EaseInOut });
				return;
			}

			sender.Cast<UIElement>().AnimateOpacity(1, 300, new ExponentialEase { EasingMode = EasingMode.EaseInOut });
		}
	}
}
