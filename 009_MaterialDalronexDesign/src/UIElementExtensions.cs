using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace MaterialDalronexDesign {
    public static class UIElementExtensions {
        /// <summary>
        /// Animates Opacity from one value to another over durationMs.
        /// </summary>
        public static void AnimateOpacity(this UIElement el, int durationMs, double from, double to, IEasingFunction easingFunction, FillBehavior fillBehavior) {
            el.BeginAnimation(UIElement.OpacityProperty, new DoubleAnimation(from, to, TimeSpan.FromMilliseconds(durationMs), fillBehavior) {
                EasingFunction = easingFunction
            });
        }

        /// <summary>
        /// True when the element itself or one of its visual parents matches the predicate; the
        /// search stops at (and does not test) until.
        /// </summary>
        public static bool ContainsParentUntil(this DependencyObject el, DependencyObject until, Func<DependencyObject, bool> predicate) {
            for (var current = el; current != null && current != until; current = VisualTreeHelper.GetParent(current)) {
                if (predicate(current))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// As ContainsParentUntil, walking the logical tree.
        /// </summary>
        public static bool ContainsLogicalParentUntil(this DependencyObject el, DependencyObject until, Func<DependencyObject, bool> predicate) {
            for (var current = el; current != null && current != until; current = LogicalTreeHelper.GetParent(current)) {
                if (predicate(current))
                    return true;
            }
            return false;
        }
    }
}
