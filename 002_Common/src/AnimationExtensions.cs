/*
 * Helpers that start WPF animations on a UIElement's dependency property. They build
 * DoubleAnimations from millisecond durations and delays, then pass them to Animate, which hooks
 * up the optional completion callback and starts the animation.
 */
using System.Windows;
using System.Windows.Media.Animation;
using System;

namespace Common {
	public static class AnimationExtensions {
		public static void Animate(this UIElement el, DependencyProperty dp, AnimationTimeline anim, Action onCompleted = null) {
			// The callback is subscribed before BeginAnimation so it is attached before the
			// animation clock starts.
			if (onCompleted != null) anim.Completed += (s, e) => onCompleted();
			el.BeginAnimation(dp, anim);
		}
		public static void AnimateDouble(this UIElement el, DependencyProperty dp, double from, double to, int DurationMs, Action onCompleted = null, IEasingFunction easingFunction = null, FillBehavior fillBehavior = FillBehavior.HoldEnd, int delayMs = 0) {
			el.Animate(dp, new DoubleAnimation() {
				From = from,
				To = to,
				Duration = TimeSpan.FromMilliseconds(DurationMs),
				EasingFunction = easingFunction,
				FillBehavior = fillBehavior,
				BeginTime = TimeSpan.FromMilliseconds(delayMs)
			}, onCompleted);
		}
		public static void AnimateOpacity(
			this UIElement el,
			double to,
			int durationMs,
			IEasingFunction easingFunction = null,
			FillBehavior fillBehavior = FillBehavior.HoldEnd,
			Action onCompleted = null,
			int delayMs = 0) {
			// No From value is set here, unlike AnimateDouble, so the fade starts from the
			// element's current opacity; HoldEnd by default keeps the final value.
			el.Animate(UIElement.OpacityProperty, new DoubleAnimation(
				to,
				TimeSpan.FromMilliseconds(durationMs), fillBehavior) {
				EasingFunction = easingFunction,
				BeginTime = TimeSpan.FromMilliseconds(delayMs),
			},
			onCompleted);
		}

	}
}
