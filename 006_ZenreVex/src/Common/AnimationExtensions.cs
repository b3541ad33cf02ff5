/*
 * Extension methods that animate a WPF element's background color, position and opacity.
 * AnimateBackground swaps a Border's or Control's background for a new solid brush of the same
 * color and animates that brush toward the target color. AnimateTranslate installs a fresh
 * TranslateTransform, animates X and Y with exponential easing and optionally hands opacity to
 * AnimateOpacity. The completion callback goes to the opacity animation when there is one, and
 * otherwise to the X animation.
 */
using Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ZenreVex.Common
{
    public static class AnimationExtensions
    {
        public static void AnimateBackground(this UIElement el, Brush to, int durationMs = 300)
        {
            var colorAnimation = new ColorAnimation
            {
                To = to.ConvertToColor(),
                Duration = TimeSpan.FromMilliseconds(durationMs)
            };

            // Elements that are neither a Border nor a Control are left unchanged.
            if (el is Border border)
            {
                // A brush taken from resources may be frozen, and BeginAnimation on a frozen brush
                // throws, so the current color is copied into a new, unfrozen brush before
                // animating.
                border.Background = new SolidColorBrush(border.Background.Cast<SolidColorBrush>().Color);
                border.Background.BeginAnimation(SolidColorBrush.ColorProperty, colorAnimation);
            }
            else if (el is Control control)
            {
                control.Background = new SolidColorBrush(control.Background.Cast<SolidColorBrush>().Color);
                control.Background.BeginAnimation(SolidColorBrush.ColorProperty, colorAnimation);
            }
        }

        public static void AnimateTranslate(this UIElement view, double fromX, double fromY,
                                            double toX, double toY,
                                            EasingMode easeX, EasingMode easeY, double opacityTo,
                                            Action onCompleted = null,
                                            int durationMs = 200, bool keepOpacity = true, int delayMs = 0, int opacityAnimDelay = 0)
        {
            // Local handler that adapts the Completed event signature to the parameterless
            // callback.
            void OnTranslateCompleted(object sender, EventArgs e)
            {
                onCompleted();
            }

            // Translate animation
            var transform = new TranslateTransform(fromX, fromY);
            // Replaces any render transform already on the element, so the start position is
            // always fromX, fromY.
            view.RenderTransform = transform;

            var xAnimation = new DoubleAnimation
            {
                To = toX,
                Duration = TimeSpan.FromMilliseconds(durationMs),
                EasingFunction = new ExponentialEase { EasingMode = easeX },
                BeginTime = TimeSpan.FromMilliseconds(delayMs)
            };

            var yAnimation = new DoubleAnimation
            {
                To = toY,
                Duration = TimeSpan.FromMilliseconds(durationMs),
                EasingFunction = new ExponentialEase { EasingMode = easeY },
                BeginTime = TimeSpan.FromMilliseconds(delayMs)
            };

            if (onCompleted != null)
            {
                // A negative opacityTo means no opacity animation, so the callback hangs on the X
                // animation instead. For example, opacityTo = -1 runs only the translation and
                // calls onCompleted when X finishes.
                if (opacityTo < 0)
                {
                    // Only if no opacity animation
                    xAnimation.Completed += OnTranslateCompleted;
                }
            }

            transform.BeginAnimation(TranslateTransform.XProperty, xAnimation);
            transform.BeginAnimation(TranslateTransform.YProperty, yAnimation);

            // Opacity animation
            if (opacityTo >= 0)
            {
                // The fade starts at delayMs + opacityAnimDelay (100 + 50 gives 150 ms). It eases
                // in when fading to about zero and eases out otherwise. Stop returns the element
                // to its base opacity after the fade, while HoldEnd keeps the final value.
                view.AnimateOpacity(opacityTo, durationMs,
                                    new ExponentialEase { EasingMode = opacityTo.IsAlmostZero() ? EasingMode.EaseIn : EasingMode.EaseOut },
                                    keepOpacity ? FillBehavior.HoldEnd : FillBehavior.Stop,
                                    onCompleted, delayMs + opacityAnimDelay);
            }
        }
    }
}
