/*
 * Draws a press ripple: an ellipse that grows from the mouse position when the left button goes
 * down and fades out when it comes up. On initialization the control builds a clipping Border
 * holding the ellipse and hooks preview left-button events on one of three sources: a named
 * element, itself, or its templated parent. The down handler places the ellipse, picks its
 * starting size from the control's actual size, and starts scale and opacity animations. The up
 * handler fades the ellipse out, and the two handlers share the ellipse and its transforms.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace MaterialDalronexDesign
{
    /// <summary>
    /// A Decorator whose own Child is replaced by the internal clipping Border, so any child set
    /// before initialization is discarded.
    /// </summary>
    public class InkEffectControl : System.Windows.Controls.Decorator
    {
        #region Dependency properties

        /// <summary>
        /// Read on every mouse down, so unlike AllowInkEffect it can switch the effect on and off
        /// at run time.
        /// </summary>
        public static readonly DependencyProperty EnableInkEffectProperty =
            DependencyProperty.Register("EnableInkEffect", typeof (bool), typeof (InkEffectControl), new PropertyMetadata(true));

        public bool EnableInkEffect
        {
            get { return (bool)GetValue(EnableInkEffectProperty); }
            set { SetValue(EnableInkEffectProperty, value); }
        }

        /// <summary>
        /// Resolved with FindName once, at initialization; a name that resolves to nothing, or to
        /// something that is not a UIElement, throws an ArgumentException.
        /// </summary>
        public static readonly DependencyProperty MouseEventsProviderNameProperty =
            DependencyProperty.Register("MouseEventsProviderName", typeof(string), typeof(InkEffectControl), new PropertyMetadata(null));

        public string MouseEventsProviderName
        {
            get { return (string)GetValue(MouseEventsProviderNameProperty); }
            set { SetValue(MouseEventsProviderNameProperty, value); }
        }

        /// <summary>
        /// Inherited down the element tree, so an ancestor can set it to false and stop descendants
        /// from hooking any mouse events. It is read only during CreateControlItems, so changing it
        /// afterwards has no effect.
        /// </summary>
        public static readonly DependencyProperty AllowInkEffectProperty =
            DependencyProperty.RegisterAttached("AllowInkEffect", typeof (bool), typeof (InkEffectControl),
                new FrameworkPropertyMetadata(true) {Inherits = true});
        public static bool GetAllowInkEffect(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowInkEffectProperty);
        }
        public static void SetAllowInkEffect(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowInkEffectProperty, value);
        }

        public static readonly DependencyProperty InkBrushProperty = DependencyProperty.Register("InkBrush", typeof (Brush),
            typeof (InkEffectControl), new PropertyMetadata(Brushes.Black));

        public Brush InkBrush
        {
            get { return (Brush) GetValue(InkBrushProperty); }
            set { SetValue(InkBrushProperty, value); }
        }

        /// <summary>
        /// Any value below 0.01, including the default 0, makes the down handler compute the size
        /// from the control's dimensions instead.
        /// </summary>
        public static readonly DependencyProperty InitialInkSizeProperty = DependencyProperty.Register("InitialInkSize", typeof (double),
            typeof (InkEffectControl), new PropertyMetadata(0.0));

        public double InitialInkSize
        {
            get { return (double)GetValue(InitialInkSizeProperty); }
            set { SetValue(InitialInkSizeProperty, value); }
        }


        /// <summary>
        /// The ellipse scales from 1 to this factor, and the computed sizes are divided by it so
        /// that the final scaled diameter matches the intended target.
        /// </summary>
        public static readonly DependencyProperty AnimationScaleProperty = DependencyProperty.Register("AnimationScale", typeof (double),
            typeof (InkEffectControl), new PropertyMetadata(20.0));

        public double AnimationScale
        {
            get { return (double) GetValue(AnimationScaleProperty); }
            set { SetValue(AnimationScaleProperty, value); }
        }


        public static readonly DependencyProperty AnimationDurationMsProperty = DependencyProperty.Register("AnimationDurationMs",
            typeof (int), typeof (InkEffectControl), new PropertyMetadata(100));

        public int AnimationDurationMs
        {
            get { return (int) GetValue(AnimationDurationMsProperty); }
            set { SetValue(AnimationDurationMsProperty, value); }
        }

        /// <summary>
        /// Fraction of the larger control dimension that the fully grown ink should span when
        /// IsShownOnWholeControl is false.
        /// </summary>
        public static readonly DependencyProperty MaxInkSpaceRatioProperty =
            DependencyProperty.Register("MaxInkSpaceRatio", typeof (double), typeof (InkEffectControl), new PropertyMetadata(0.9));

        public double MaxInkSpaceRatio
        {
            get { return (double) GetValue(MaxInkSpaceRatioProperty); }
            set { SetValue(MaxInkSpaceRatioProperty, value); }
        }

        public static readonly DependencyProperty IsShownOnWholeControlProperty =
            DependencyProperty.Register("IsShownOnWholeControl", typeof (bool), typeof (InkEffectControl), new PropertyMetadata(false));

        public bool IsShownOnWholeControl
        {
            get { return (bool) GetValue(IsShownOnWholeControlProperty); }
            set { SetValue(IsShownOnWholeControlProperty, value); }
        }

        #endregion

        private Ellipse _ink;

        private TranslateTransform _translateTransform;
        private ScaleTransform _scaleTransform;

        private System.Windows.Controls.Border _clipBorder;

        /// <summary>
        /// Runs after XAML-set properties and TemplatedParent are available, both of which
        /// CreateControlItems reads.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            CreateControlItems();
        }

        private void CreateControlItems()
        {
            // Made invisible to hit testing so the overlay never steals clicks from the content
            // below; mouse events are instead taken from another element when one is available.
            IsHitTestVisible = false;

            _ink = new Ellipse();
            _ink.Opacity = 0;
            // InkBrush is read once here, so the fill reflects its value at initialization.
            _ink.Fill = InkBrush;
            _ink.HorizontalAlignment = HorizontalAlignment.Left;
            _ink.VerticalAlignment = VerticalAlignment.Top;

            _scaleTransform = new ScaleTransform();
            _translateTransform = new TranslateTransform();

            // Scale is applied first, around the centre given by RenderTransformOrigin, and the
            // translation is applied after it. Because the ellipse is aligned top-left, the
            // translation puts its unscaled top-left corner on the cursor.
            var transformGroup = new TransformGroup();
            transformGroup.Children.Add(_scaleTransform);
            transformGroup.Children.Add(_translateTransform);

            _ink.RenderTransform = transformGroup;
            _ink.RenderTransformOrigin = new Point(0.5, 0.5);

            _clipBorder = new System.Windows.Controls.Border();
            // A non-null Transparent background makes the whole border area hit-testable when the
            // control is hit-test visible, while ClipToBounds keeps the growing ellipse inside it.
            _clipBorder.Background = Brushes.Transparent;
            _clipBorder.ClipToBounds = true;

            Child = _clipBorder;
            _clipBorder.Child = _ink;            

            // if the effect must be shown
            if (GetAllowInkEffect(this))
            {
                // if we have specified control that will raise mouse events
                if (MouseEventsProviderName != null)
                {
                    var providerElement = FindName(MouseEventsProviderName) as UIElement;

                    if (providerElement == null)
                        throw new ArgumentException(string.Format(@"Can't find element with name ""{0}""", MouseEventsProviderName));

                    providerElement.PreviewMouseLeftButtonDown += MouseDownEventHandler;
                    providerElement.PreviewMouseLeftButtonUp += MouseUpEventHandler;
                }
                else if (TemplatedParent == null)
                {
                    // used directly, so this control itself must receive the mouse events
                    IsHitTestVisible = true;
                    // Preview events tunnel, so the ripple starts even if content inside marks the
                    // bubbling click as handled.
                    PreviewMouseLeftButtonDown += MouseDownEventHandler;
                    PreviewMouseLeftButtonUp += MouseUpEventHandler;
                }
                else if (TemplatedParent is UIElement)
                {
                    // if we are in a template
                    ((UIElement)TemplatedParent).PreviewMouseLeftButtonDown += MouseDownEventHandler;
                    ((UIElement)TemplatedParent).PreviewMouseLeftButtonUp += MouseUpEventHandler;
                }
            }
        }

        /// <summary>
        /// The sender is whichever element the handler was attached to, and it bounds both parent
        /// searches below.
        /// </summary>
        private void MouseDownEventHandler(object sender, RoutedEventArgs routedEventArgs)
        {
            if (!EnableInkEffect)
                return;
            
            // do some necessary checks

            if (!(routedEventArgs.OriginalSource is UIElement))
                return;

            var src = routedEventArgs.OriginalSource as UIElement;

            // this event captured the same way on down and up
            // if popup is current element or it is somewhere in logical path, it's not our business
            if (src.ContainsLogicalParentUntil(sender as UIElement, x => x is System.Windows.Controls.Primitives.Popup))
                return;

            if (src.ContainsParentUntil(sender as UIElement, x => x is System.Windows.Controls.Primitives.Popup))
                return;

            // Everething is fine, lets do the effect

            // make ink size as big as the controls if the settings is initial size is 0
            Point p = Mouse.GetPosition(this);

            // The position is taken relative to this control, matching the coordinate space of the
            // clip border.
            _translateTransform.X = p.X;
            _translateTransform.Y = p.Y;

            double sz = InitialInkSize;

            if (sz < 0.01)
            {
                if (IsShownOnWholeControl)
                {
                    // Grows the ink enough to cover the control from the press point. For a
                    // 200x100 control clicked at (20,50): squareDiameter is 200 and minMargin is
                    // 20. maxXy is then 100 + max(0, 80) + 20 = 200, and with AnimationScale 20,
                    // sz = 400/20 = 20, which scales to a 400-wide ellipse.
                    var squareDiameter = Math.Max(ActualHeight, ActualWidth);
                    var minMargin = squareDiameter * 0.1;

                    var maxXy = Math.Max(ActualHeight, ActualWidth) / 2 +
                                Math.Max(Math.Abs(ActualHeight / 2 - p.Y),
                                    Math.Abs(ActualWidth / 2 - p.X)) + minMargin;

                    sz = maxXy * 2 / AnimationScale;
                }
                else
                {
                    // Example: 200x100 with ratio 0.9 gives dim 180, and round(180/20) = 9, which
                    // scales to 180.
                    var squareDiameter = Math.Max(ActualHeight, ActualWidth);
                    var dim = squareDiameter * MaxInkSpaceRatio;

                    sz = Math.Round(dim / AnimationScale);
                }
            }

            // Each side is clamped to the control size separately, so a control only 5 high with
            // sz 9 gets a 9x5 oval before scaling.
            _ink.Width = Math.Min(ActualWidth, sz);
            _ink.Height = Math.Min(ActualHeight, sz);

            var opacityAnimation =
                new DoubleAnimation(1, 0.5, TimeSpan.FromMilliseconds(AnimationDurationMs));

            // The same animation instance drives both axes, so the ellipse keeps its proportions
            // while growing.
            var animation = new DoubleAnimation(1, AnimationScale, TimeSpan.FromMilliseconds(AnimationDurationMs));

            // BeginAnimation replaces any running animation on the property, so a quick second
            // press restarts the ripple from scale 1 and opacity 1.
            _ink.BeginAnimation(OpacityProperty, opacityAnimation);
            _scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, animation);
            _scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, animation);
        }

        /// <summary>
        /// This handler does not check EnableInkEffect. When the down handler returned early,
        /// opacity is already 0, so the fade has no visible effect.
        /// </summary>
        private void MouseUpEventHandler(object sender, RoutedEventArgs routedEventArgs)
        {
            // With no From value, the fade starts at the current animated opacity, for example
            // partway between 1 and 0.5. It then lasts 1.5 times the duration, 150 ms with the
            // default of 100. The scale animation is left holding its final value until the next
            // press restarts it.
            var contentTransition = new DoubleAnimation()
            {
                To = 0,
                Duration = TimeSpan.FromMilliseconds(AnimationDurationMs*1.5),
            };

            // no more checks because if mouse down was ours, mouse up must also be ours

            _ink.BeginAnimation(OpacityProperty, contentTransition);
        }
    }
}
