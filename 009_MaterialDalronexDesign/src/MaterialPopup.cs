/*
 * Slides a popup's child down into place when it opens and slides it back up while fading it when
 * IsOpen becomes false. Opened calls ShowPopup, which puts a new TranslateTransform on the child
 * and animates its Y from minus the child's ActualHeight to 0 over 100 ms. HidePopup animates that
 * same stored transform, so it relies on ShowPopup having created it. Child must be a
 * FrameworkElement, because both animations cast it to read ActualHeight.
 */
using System;
using System.Security.Authentication.ExtendedProtection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace MaterialDalronexDesign {
    public class MaterialPopup : Popup {
        private TranslateTransform translateTransform;

        /// <summary>
        /// Child must already be set here because it is dereferenced. Opened is subscribed once, at
        /// initialization.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            Child.RenderTransform = translateTransform;
            Opened += PopupOpened;

        }

        /// <summary>
        /// Only a change to false starts the hide animation, and it starts before the base class
        /// processes the change; opening is handled through the Opened event instead.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == IsOpenProperty)
            {
                if (!(bool)e.NewValue)
                {
                    HidePopup();
                }
            }

            base.OnPropertyChanged(e);
        }

        private void ShowPopup()
        {
            // Hit testing stays off until the slide completes, so clicks do not land on a moving
            // child. FillBehavior.Stop then returns Y to its base value of 0, which equals the end
            // value.
            Child.IsHitTestVisible = false;
            translateTransform = new TranslateTransform();
            Child.RenderTransform = translateTransform;

            DoubleAnimation animation = new DoubleAnimation
            {
                From = -(Child as FrameworkElement).ActualHeight,
                To = 0,
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut },
                Duration = new Duration(TimeSpan.FromMilliseconds(100)),
                FillBehavior = FillBehavior.Stop
            };

            animation.Completed += delegate
            {
                Child.IsHitTestVisible = true;
            };

            translateTransform.BeginAnimation(TranslateTransform.YProperty, animation);
        }

        private void HidePopup()
        {
            DoubleAnimation animation = new DoubleAnimation
            {
                From = 0,
                To = -(Child as FrameworkElement).ActualHeight,
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseIn },
                Duration = new Duration(TimeSpan.FromMilliseconds(100))
            };

            // Child is checked because it may have changed by the time the 100 ms animation ends.
            // Clearing the transform drops the final upward offset.
            animation.Completed += delegate
            {
                if (Child != null)
                    Child.RenderTransform = null;
            };

            translateTransform.BeginAnimation(TranslateTransform.YProperty, animation);
            // The fade runs for 150 ms, longer than the 100 ms slide. FillBehavior.Stop restores
            // the child's opacity when it ends.
            Child.AnimateOpacity(150, 1, 0, new ExponentialEase { EasingMode = EasingMode.EaseIn }, FillBehavior.Stop);
        }

        private void PopupOpened(object sender, EventArgs e)
        {
            ShowPopup();
        }
    }
}
