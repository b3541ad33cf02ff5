/*
 * Offers WPF attached properties: a Guid that WithSessionId sets on an animation timeline, and an
 * AnimateOpacityOnLoaded flag whose change callback hooks the element's Loaded event to start an
 * opacity animation.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Common
{
    public static class AnimationHelper
    {
        public static readonly DependencyProperty GuidProperty = DependencyProperty.RegisterAttached(
            "Guid", typeof(Guid), typeof(AnimationHelper), new PropertyMetadata(default(Guid)));

        public static Guid GetGuid(DependencyObject obj)
        {
            return (Guid) obj.GetValue(GuidProperty);
        }

        public static void SetGuid(DependencyObject obj, Guid value)
        {
            obj.SetValue(GuidProperty, value);
        }

        public static readonly DependencyProperty AnimateOpacityOnLoadedProperty =
            DependencyProperty.RegisterAttached("AnimateOpacityOnLoaded",
                typeof (bool),
                typeof (AnimationHelper),
                new PropertyMetadata(default(bool), Changed)
                );

        /// <summary>
        /// Writes sessionId into the timeline's own Guid attached property and returns the same
        /// instance, so the call can be chained after building an animation.
        /// </summary>
        public static T WithSessionId<T>(this T anim, Guid sessionId) where T : AnimationTimeline
        {
            SetGuid(anim, sessionId);
            return anim;
        }

        public static bool GetAnimateOpacityOnLoaded(DependencyObject obj)
        {
            return (bool) obj.GetValue(AnimateOpacityOnLoadedProperty);
        }

        public static void SetAnimateOpacityOnLoaded(DependencyObject obj, bool value)
        {
            obj.SetValue(AnimateOpacityOnLoadedProperty, value);
        }

        /// <summary>
        /// Only a change to true acts, adding a Loaded handler that calls AnimateOpacity with 1.0
        /// and 150.Milliseconds(); a later change to false leaves that handler attached. A target
        /// that is not a FrameworkElement makes the cast throw.
        /// </summary>
        private static void Changed(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if ((bool) args.NewValue)
            {
                var el = (FrameworkElement) obj;
                el.Loaded += (s, e1) => el.AnimateOpacity(1.0, 150.Milliseconds());
            }
        }
    }
}
