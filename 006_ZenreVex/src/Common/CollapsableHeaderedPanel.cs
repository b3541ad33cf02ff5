/*
 * A WPF headered content control whose content pane can collapse sideways to a narrow strip. The
 * strip keeps only a rotating arrow. Changing IsCollapsed after the control has loaded runs a
 * width animation on the panel and an opacity fade on the content, then rotates the arrow.
 * OnApplyTemplate finds the two named template parts, and OnLoaded builds the arrow's rotation and
 * sets the starting width. Only the LeftToRight and RightToLeft directions animate; TopToBottom
 * gets a fixed unrotated arrow and no width change on collapse.
 */
using Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ZenreVex.Common
{
    public class CollapsableHeaderedPanel : HeaderedContentControl
    {
        /// <summary>
        /// Template part names looked up in OnApplyTemplate; both parts are used without null
        /// checks, so a template must supply them.
        /// </summary>
        private const string arrowElementName = "PART_DownArrow";
        private const string contentElementName = "PART_Content";
        private FrameworkElement contentFrameworkElement;
        private FrameworkElement arrowFrameworkElement;
        /// <summary>
        /// Created in OnLoaded, so AnimateRotating cannot run before the control has loaded.
        /// </summary>
        private RotateTransform rotateTransform;
        public static readonly DependencyProperty IsCollapsedProperty;
        public static readonly DependencyProperty CollapsingDirectionProperty;
        public static readonly DependencyProperty AnimationDurationMsProperty;
        public static readonly DependencyProperty SwitchIsCollapsedCommandProperty;
        public static readonly DependencyProperty HeaderBackgroundProperty;
        public static readonly DependencyProperty HeaderHeightProperty;
        public static readonly DependencyProperty IsCollapseDialogVisibleProperty;

        public bool IsCollapsed
        {
            get { return (bool)GetValue(IsCollapsedProperty); }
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

        public Brush HeaderBackground
        {
            get { return (Brush)GetValue(HeaderBackgroundProperty); }
            set { SetValue(HeaderBackgroundProperty, value); }
        }

        public double HeaderHeight
        {
            get { return (double)GetValue(HeaderHeightProperty); }
            set { SetValue(HeaderHeightProperty, value); }
        }
        
        public bool IsCollapseDialogVisible
        {
            get { return (bool)GetValue(IsCollapseDialogVisibleProperty); }
            set { SetValue(IsCollapseDialogVisibleProperty, value); }
        }

        /// <summary>
        /// Registers every dependency property. The defaults are expanded, RightToLeft, 300 ms
        /// animations, automatic (NaN) header height and a visible collapse dialog.
        /// </summary>
        static CollapsableHeaderedPanel()
        {
            IsCollapsedProperty = DependencyProperty.Register("IsCollapsed", typeof(bool), typeof(CollapsableHeaderedPanel),
                new PropertyMetadata(false, IsCollapsedChanged));
            CollapsingDirectionProperty = DependencyProperty.Register("CollapsingDirection", typeof(CollapsingDirections), typeof(CollapsableHeaderedPanel),
                new PropertyMetadata(CollapsingDirections.RightToLeft));
            AnimationDurationMsProperty = DependencyProperty.Register("AnimationDurationMs", typeof(int), typeof(CollapsableHeaderedPanel),
                new PropertyMetadata(300));
            SwitchIsCollapsedCommandProperty = DependencyProperty.Register("SwitchIsCollapsedCommand", typeof(ICommand), typeof(CollapsableHeaderedPanel),
                new PropertyMetadata(null));
            HeaderBackgroundProperty = DependencyProperty.Register("HeaderBackground", typeof(Brush), typeof(CollapsableHeaderedPanel),
                new PropertyMetadata(null));
            HeaderHeightProperty = DependencyProperty.Register("HeaderHeight", typeof(double), typeof(CollapsableHeaderedPanel),
                new PropertyMetadata(double.NaN));
            IsCollapseDialogVisibleProperty = DependencyProperty.Register("IsCollapseDialogVisible", typeof(bool), typeof(CollapsableHeaderedPanel),
                new PropertyMetadata(true));
        }

        /// <summary>
        /// Skips changes made before the control loads, because the template parts and
        /// rotateTransform are not ready yet. OnLoaded applies the initial IsCollapsed state
        /// without animating.
        /// </summary>
        private static void IsCollapsedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs eventArgs)
        {
            var collapsableHeaderedPanel = sender as CollapsableHeaderedPanel;
            if (collapsableHeaderedPanel != null)
            {
                if (!collapsableHeaderedPanel.IsLoaded)
                    return;

                collapsableHeaderedPanel.AnimateCollapsing((bool)eventArgs.NewValue);
            }
        }

        /// <summary>
        /// Caches the template parts and defers all size and transform setup to Loaded, when
        /// ActualWidth and ActualHeight have real values.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            contentFrameworkElement = GetTemplateChild(contentElementName) as FrameworkElement;
            arrowFrameworkElement = GetTemplateChild(arrowElementName) as FrameworkElement;

            Loaded += OnLoaded;
        }

        /// <summary>
        /// Runs the collapse or expand animation for the current CollapsingDirection. The arrow
        /// only turns once the width animation's callback runs.
        /// </summary>
        public void AnimateCollapsing(bool shouldBecomeCollapsed)
        {
            if (shouldBecomeCollapsed)
            {
                // Collapsing does nothing for TopToBottom, so the content stays as it is.
                if (CollapsingDirection != CollapsingDirections.LeftToRight &&
                    CollapsingDirection != CollapsingDirections.RightToLeft)
                    return;

                // Pins the content at its current rendered width so it does not reflow while the
                // panel narrows around it.
                contentFrameworkElement.Width = contentFrameworkElement.ActualWidth;

                var hideAction = new Action(HideElementAction);

                // Shrinks the panel to the arrow's width plus 2. For example, a 16-wide arrow
                // gives a collapsed width of 18. HideElementAction is passed along as the callback
                // that finishes the collapse.
                this.AnimateDouble(FrameworkElement.WidthProperty, ActualWidth, arrowFrameworkElement.ActualWidth + 2, AnimationDurationMs, hideAction,
                    new ExponentialEase { EasingMode = EasingMode.EaseInOut });

                contentFrameworkElement.AnimateOpacity(0, AnimationDurationMs, new ExponentialEase
                {
                    EasingMode = EasingMode.EaseIn
                });

                return;
            }

            // Expanding first shows the content at MaxWidth for every direction. For TopToBottom,
            // that is all that happens.
            contentFrameworkElement.Visibility = Visibility.Visible;
            contentFrameworkElement.Width = MaxWidth;

            if (CollapsingDirection == CollapsingDirections.LeftToRight ||
                CollapsingDirection == CollapsingDirections.RightToLeft)
            {
                // Captures MaxWidth before the animation starts; the callback restores this
                // captured value.
                var maxWidthBuf = MaxWidth;

                var action = new Action(() =>
                {
                    AnimateRotating(false);

                    //To support wpf-predefined resizing and dragging
                    Width = double.NaN;
                    contentFrameworkElement.Width = maxWidthBuf;
                    MaxWidth = maxWidthBuf;
                });

                // FillBehavior.Stop releases the animated Width once the animation ends, so the
                // callback's local assignments take effect.
                this.AnimateDouble(FrameworkElement.WidthProperty, ActualWidth, MaxWidth, AnimationDurationMs, action,
                    new ExponentialEase { EasingMode = EasingMode.EaseInOut }, FillBehavior.Stop);

                contentFrameworkElement.AnimateOpacity(1, AnimationDurationMs, new ExponentialEase
                {
                    EasingMode = EasingMode.EaseOut
                });
            }
        }

        /// <summary>
        /// Maps the collapse state to the arrow angle. LeftToRight uses 90 when collapsed and 270
        /// when expanded, and RightToLeft uses the reverse. Any other direction throws, so callers
        /// must check for a horizontal direction first.
        /// </summary>
        private double GetRotateTransformAngle(bool isCollapsed)
        {
            if (isCollapsed)
            {
                if (CollapsingDirection == CollapsingDirections.LeftToRight)
                    return 90;
                if (CollapsingDirection == CollapsingDirections.RightToLeft)
                    return 270;
            }
            else
            {
                if (CollapsingDirection == CollapsingDirections.LeftToRight)
                    return 270;
                if (CollapsingDirection == CollapsingDirections.RightToLeft)
                    return 90;
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Animates from the transform's current angle to the target angle, using the same duration
        /// and easing as the width animation.
        /// </summary>
        private void AnimateRotating(bool isCollapsed)
        {
            double angle = GetRotateTransformAngle(isCollapsed);

            var rotateAnimation = new DoubleAnimation(angle, TimeSpan.FromMilliseconds(AnimationDurationMs))
            {
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut }
            };

            rotateTransform.BeginAnimation(RotateTransform.AngleProperty, rotateAnimation);
        }

        /// <summary>
        /// Runs after the shrink animation. It removes the content from layout and turns the arrow
        /// to its collapsed angle.
        /// </summary>
        private void HideElementAction()
        {
            contentFrameworkElement.Visibility = Visibility.Collapsed;
            AnimateRotating(true);

            //To support wpf-predefined resizing and dragging
            Width = ActualWidth;
        }

        /// <summary>
        /// Sets up the initial state without animation. The arrow rotates around its own centre,
        /// using half its actual width and height.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs args)
        {
            var isHorizontal = CollapsingDirection == CollapsingDirections.LeftToRight ||
                CollapsingDirection == CollapsingDirections.RightToLeft;
            // TopToBottom gets angle 0 here, which avoids the exception GetRotateTransformAngle
            // throws for that direction.
            rotateTransform = new RotateTransform(isHorizontal ? GetRotateTransformAngle(IsCollapsed) : 0, arrowFrameworkElement.ActualWidth / 2, arrowFrameworkElement.ActualHeight / 2);

            arrowFrameworkElement.RenderTransform = rotateTransform;

            // A panel that starts collapsed only hides its content by opacity, and its width is
            // exactly the arrow's width, without the 2 extra used by the animation.
            if (IsCollapsed && isHorizontal)
            {
                contentFrameworkElement.Opacity = 0;
                Width = arrowFrameworkElement.ActualWidth;
            }
            else
            {
                Width = MaxWidth;
            }
        }
    }

    /// <summary>
    /// Only the first two values have collapse animations and arrow angles.
    /// </summary>
    public enum CollapsingDirections
    {
        LeftToRight,
        RightToLeft,
        TopToBottom
    }
}
