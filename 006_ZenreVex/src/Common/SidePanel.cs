/*
 * Slides a templated content part out of view and back by animating a TranslateTransform's X
 * between 0 and MaxWidth, and turns an arrow part to match. OnApplyTemplate finds PART_Content and
 * PART_DownArrow and shows the starting state without animation. OnLoaded builds the arrow's
 * rotation, and from then on each IsCollapsed change runs the slide and turn through
 * AnimateCollapsing. Before the control is loaded, changes are not animated; only the state seen
 * in OnApplyTemplate is shown.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ZenreVex.Common
{
    public class SidePanel : ContentControl
    {
        private const string PART_DownArrow = "PART_DownArrow";
        private const string PART_Content = "PART_Content";
        private FrameworkElement contentElement;
        private FrameworkElement downArrow;
        /// <summary>
        /// This is created in OnLoaded; TriggerDownArrow needs it, which is why collapsing animates
        /// only after load.
        /// </summary>
        private RotateTransform rotateTransform;

        public static readonly DependencyProperty IsCollapsedProperty = DependencyProperty.Register(
            "IsCollapsed", typeof(bool), typeof(SidePanel), new PropertyMetadata(false, OnIsCollapsedPropertyChanged));

        /// <summary>
        /// Only LeftToRight and RightToLeft slide the content or turn the arrow.
        /// </summary>
        public static readonly DependencyProperty CollapsingDirectionProperty = DependencyProperty.Register(
            "CollapsingDirection", typeof(CollapsingDirections), typeof(SidePanel), new PropertyMetadata(CollapsingDirections.RightToLeft));

        /// <summary>
        /// Length in milliseconds of each slide and each arrow turn.
        /// </summary>
        public static readonly DependencyProperty AnimationDurationMsProperty = DependencyProperty.Register(
            "AnimationDurationMs", typeof(int), typeof(SidePanel), new PropertyMetadata(300));

        public static readonly DependencyProperty SwitchIsCollapsedCommandProperty = DependencyProperty.Register(
            "SwitchIsCollapsedCommand", typeof(ICommand), typeof(SidePanel), new PropertyMetadata(null));

        public static readonly DependencyProperty IsCollapseDialogVisibleProperty = DependencyProperty.Register(
            "IsCollapseDialogVisible", typeof(bool), typeof(SidePanel), new PropertyMetadata(true));

        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            "Header", typeof(object), typeof(SidePanel), new PropertyMetadata(null));

        /// <summary>
        /// Shared by every slide. X = 0 shows the content in place; X = MaxWidth is the slid-out
        /// position.
        /// </summary>
        private TranslateTransform translateTransform = new TranslateTransform();

        public bool IsCollapsed
        {
            get { return (bool) GetValue(IsCollapsedProperty); }
            set { SetValue(IsCollapsedProperty, value); }
        }

        public CollapsingDirections CollapsingDirection
        {
            get { return (CollapsingDirections)GetValue(CollapsingDirectionProperty); }
            set { SetValue(CollapsingDirectionProperty, value); }
        }

        public int AnimationDurationMs
        {
            get { return (int)GetValue(AnimationDurationMsProperty); }
            set { SetValue(AnimationDurationMsProperty, value); }
        }

        public ICommand SwitchIsCollapsedCommand
        {
            get { return (ICommand)GetValue(SwitchIsCollapsedCommandProperty); }
            set { SetValue(SwitchIsCollapsedCommandProperty, value); }
        }

        public bool IsCollapseDialogVisible
        {
            get { return (bool) GetValue(IsCollapseDialogVisibleProperty); }
            set { SetValue(IsCollapseDialogVisibleProperty, value); }
        }

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        private static void OnIsCollapsedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Skipped before Loaded, when rotateTransform does not yet exist.
            if(((d as SidePanel) != null) && (d as SidePanel).IsLoaded)
            {
                (d as SidePanel).AnimateCollapsing((bool)e.NewValue);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            contentElement = GetTemplateChild(PART_Content) as FrameworkElement;
            downArrow = GetTemplateChild(PART_DownArrow) as FrameworkElement;
            // Hooked here so OnLoaded can read the arrow part's measured size.
            Loaded += OnLoaded;
            // With a command set, the arrow gets no toggle handler here.
            if (SwitchIsCollapsedCommand == null)
            {
                // Flipping IsCollapsed runs the animation through the property-changed callback.
                downArrow.PreviewMouseUp += (o, e) => IsCollapsed = !IsCollapsed;
            }
            contentElement.RenderTransform = translateTransform;
            // Starting collapsed is shown at once: the content is hidden and already shifted by
            // MaxWidth.
            if (IsCollapsed)
            {
                contentElement.Visibility = Visibility.Collapsed;
                translateTransform.X = MaxWidth;
            }
        }

        public void AnimateCollapsing(bool shouldBecomeCollapsed)
        {
            if (shouldBecomeCollapsed)
            {
                if ((CollapsingDirection == CollapsingDirections.LeftToRight)
                    || (CollapsingDirection == CollapsingDirections.RightToLeft))
                {
                    // Pins Width to the current rendered width, so the content keeps its size
                    // while it slides.
                    contentElement.Width = contentElement.ActualWidth;

                    // No From is given, so the slide starts from the current X. Example: with
                    // MaxWidth 250 and the default 300 ms, the content moves 250 units over 300 ms
                    // with ease in and out.
                    DoubleAnimation animation = new DoubleAnimation(MaxWidth, TimeSpan.FromMilliseconds(AnimationDurationMs))
                    {
                        EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut }
                    };

                    // Once the slide ends, the content is collapsed so it no longer takes space or
                    // input.
                    animation.Completed += (o, e) =>
                                               {
                                                   translateTransform.X = MaxWidth;
                                                   contentElement.Visibility = Visibility.Collapsed;
                                               };
                    // BeginAnimation replaces any slide still running, so reversing midway
                    // continues from the current position.
                    translateTransform.BeginAnimation(TranslateTransform.XProperty, animation);
                    TriggerDownArrow(true);
                } 
            }
            else
            {
                // Made visible first, so the content can be seen sliding back.
                contentElement.Visibility = Visibility.Visible;
                if ((CollapsingDirection == CollapsingDirections.LeftToRight)
                    || (CollapsingDirection == CollapsingDirections.RightToLeft))
                {
                    DoubleAnimation animation = new DoubleAnimation(0, TimeSpan.FromMilliseconds(AnimationDurationMs))
                    {
                        EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut }
                    };

                    animation.Completed += (o, e) => translateTransform.X = 0;
                    translateTransform.BeginAnimation(TranslateTransform.XProperty, animation);
                    TriggerDownArrow(false);
                } 
            }
        }

        /// <summary>
        /// RightToLeft gives 90 when shown and 270 when collapsed; LeftToRight gives the reverse.
        /// </summary>
        private double GetDownArrowAngle(bool isNowCollapsed)
        {
            if ((CollapsingDirection == CollapsingDirections.LeftToRight)
                || (CollapsingDirection == CollapsingDirections.RightToLeft))
            {
                if ((CollapsingDirection == CollapsingDirections.RightToLeft))
                {
                    return isNowCollapsed ? 270 : 90;
                }
                return isNowCollapsed ? 90 : 270;
            }
            // Only horizontal collapsing turns the arrow; any other direction leaves it as drawn.
            return 0;
        }

        /// <summary>
        /// Turns the arrow to the new state's angle, over the same duration and easing as the
        /// slide.
        /// </summary>
        private void TriggerDownArrow(bool isNowCollapsed)
        {
            DoubleAnimation animation = new DoubleAnimation(GetDownArrowAngle(isNowCollapsed), TimeSpan.FromMilliseconds(AnimationDurationMs))
            {
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut }
            };
            rotateTransform.BeginAnimation(RotateTransform.AngleProperty, animation);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Rotates about the arrow's centre, taken from its measured size at load, and starts
            // at the angle for the current state without animating.
            rotateTransform = new RotateTransform(GetDownArrowAngle(IsCollapsed), downArrow.ActualWidth / 2, downArrow.ActualHeight / 2);
            downArrow.RenderTransform = rotateTransform;
        }
    }
}
