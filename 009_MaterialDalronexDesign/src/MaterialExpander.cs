/*
 * Adds animated show and hide behaviour to a standard WPF Expander by driving named parts of its
 * template. OnApplyTemplate must run first, because it looks up the header, arrow and clipping
 * border parts that every handler uses. When the arrow part raises Loaded, it gets a rotation
 * matching the current IsExpanded state. From then on, the Expanded and Collapsed events only
 * switch the clipping border's visibility. The two toggle handlers run the animated transitions.
 * Each one slides and fades the header part, turns the arrow between 0 and -180 degrees, and
 * animates the clipping border's height.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace MaterialDalronexDesign {
    public class MaterialExpander : Expander
    {
        /// <summary>
        /// Each constant's value is its own identifier through nameof, so Header is the string
        /// "Header", and the template parts must carry exactly these names for GetTemplateChild to
        /// find them.
        /// </summary>
        private const string ExpanderContentBorderName = nameof(ExpanderContentBorderName);
        private const string Header = nameof(Header);

        private const string ClippingBorderName = nameof(ClippingBorderName);

        private const string BorderCornerRadius = nameof(BorderCornerRadius);

        /// <summary>
        /// <see cref="System.Windows.Media.RotateTransform"/> of ExpanderArrow
        /// </summary>
        private RotateTransform RotateTransform { get; set; }

        /// <summary>
        /// Expander main
        /// </summary>
        private FrameworkElement Header_;

        private FrameworkElement ExpanderContentBorder;

        private RowDefinition RowDefinitionIn;

        /// <summary>
        /// Border for clipping contents (need usage by ClippingBorder style)
        /// </summary>
        private Border ClippingBorder;

        /// <summary>
        /// Duration in milliseconds given to every slide, fade, rotation and height animation in
        /// both toggle handlers.
        /// </summary>
        private int AnimationDuration;

        /// <summary>
        /// These properties have no change callbacks, so this class does not react to their values
        /// itself.
        /// </summary>
        public static readonly DependencyProperty ExpanderArrowBrushProperty = DependencyProperty.Register("ExpanderArrowBrush", typeof(Brush), typeof(MaterialExpander), new PropertyMetadata(Brushes.Black));
        public static readonly DependencyProperty ClippingBorderPaddingProperty = DependencyProperty.Register("ClippingBorderPadding", typeof(Thickness), typeof(MaterialExpander), new PropertyMetadata(default(Thickness)));
        public static readonly DependencyProperty ArrowDockProperty = DependencyProperty.Register("ArrowDock", typeof(Dock), typeof(MaterialExpander), new PropertyMetadata(Dock.Right));
        /// <summary>
        /// Both events go to one handler, which reads IsExpanded to choose the visibility.
        /// </summary>
        public MaterialExpander()
        {
            Expanded += ExpanderExpandedStateChanged;
            Collapsed += ExpanderExpandedStateChanged;
        }
        public Brush ExpanderArrowBrush
        {
            get => (Brush)GetValue(ExpanderArrowBrushProperty);
            set => SetValue(ExpanderArrowBrushProperty, value);
        }
        public Thickness ClippingBorderPadding
        {
            get => (Thickness)GetValue(ClippingBorderPaddingProperty);
            set => SetValue(ClippingBorderPaddingProperty, value);
        }
        public Dock ArrowDock
        {
            get => (Dock)GetValue(ArrowDockProperty);
            set => SetValue(ArrowDockProperty, value);
        }
        /// <summary>
        /// Hides the content. The header part slides up by its ActualHeight while fading from 1 to
        /// 0, the arrow turns back to 0 degrees, and ClippingBorder shrinks from its current height
        /// to 0. It returns early before load, when the ActualHeight values used here are not yet
        /// known.
        /// </summary>
        private void ToggleButtonChecked(object sender, RoutedEventArgs e)
        {
            if (!IsLoaded)
                return;

            // A fresh transform starting at zero is assigned on each call, so the slide always
            // begins from the resting position.
            var clippingBorder = new TranslateTransform(0, 0);
            Header_.RenderTransform = clippingBorder;
            DoubleAnimation translateTransformAnimation = new DoubleAnimation(-Header_.ActualHeight, TimeSpan.FromMilliseconds(AnimationDuration))
            {
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseIn }
            };
            clippingBorder.BeginAnimation(TranslateTransform.YProperty, translateTransformAnimation);
            Header_.AnimateOpacity(AnimationDuration, 1, 0, new ExponentialEase { EasingMode = EasingMode.EaseIn }, FillBehavior.HoldEnd);
            var rotateTransformAnimation = new DoubleAnimation(0, TimeSpan.FromMilliseconds(AnimationDuration))
            {
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut }
            };
            RotateTransform.BeginAnimation(RotateTransform.AngleProperty, rotateTransformAnimation);
            e.Handled = true;
            DoubleAnimation heightAnimation = new DoubleAnimation(ClippingBorder.ActualHeight, 0, TimeSpan.FromMilliseconds(AnimationDuration))
            {
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseIn }
            };
            // Collapsing only after completion keeps the shrink visible. The height animation uses
            // the default HoldEnd, so the border stays at 0 until then.
            heightAnimation.Completed += new EventHandler((object senddr, EventArgs args) => { ClippingBorder.Visibility = Visibility.Collapsed; });
            ClippingBorder.BeginAnimation(HeightProperty, heightAnimation);
        }

        /// <summary>
        /// Shows the content. ClippingBorder is made visible first, and Header_ is measured with
        /// unlimited space to get its natural height. For a header that wants 120 px, the header
        /// slides from -120 to 0 and the border grows from 0 to 120 while the arrow turns to -180.
        /// </summary>
        private void ToggleButtonUnchecked(object sender, RoutedEventArgs e)
        {
            if (!IsLoaded)
                return;



            ClippingBorder.Visibility = Visibility.Visible;
            Header_.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            var clippingBorder = new TranslateTransform();
            Header_.RenderTransform = clippingBorder;
            var size = Header_.DesiredSize;
            DoubleAnimation translateTransformAnimation = new DoubleAnimation(-size.Height, 0, TimeSpan.FromMilliseconds(AnimationDuration))
            {
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut }
            };
            clippingBorder.BeginAnimation(TranslateTransform.YProperty, translateTransformAnimation);
            Header_.AnimateOpacity(AnimationDuration, 0, 1, new ExponentialEase { EasingMode = EasingMode.EaseOut }, FillBehavior.HoldEnd);
            var rotateTransformAnimation = new DoubleAnimation(-180, TimeSpan.FromMilliseconds(AnimationDuration))
            {
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut }
            };
            RotateTransform.BeginAnimation(RotateTransform.AngleProperty, rotateTransformAnimation);
            e.Handled = true;
            var desiredSize = Header_.DesiredSize;
            // FillBehavior.Stop releases the animated value at the end, and Completed sets Height
            // to NaN, so the border returns to automatic sizing instead of staying fixed at the
            // measured height.
            DoubleAnimation heightAnimation = new DoubleAnimation(0, desiredSize.Height, TimeSpan.FromMilliseconds(AnimationDuration))
            {
                FillBehavior = FillBehavior.Stop
            };
            heightAnimation.Completed += delegate { ClippingBorder.Height = double.NaN; };
            ClippingBorder.BeginAnimation(HeightProperty, heightAnimation);
        }

        /// <summary>
        /// A missing part, or one of the wrong type, leaves its field null because of the as casts.
        /// The toggle handlers use Header_, ClippingBorder and RotateTransform without null checks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Header_ = GetTemplateChild(Header) as FrameworkElement;
            ExpanderContentBorder = GetTemplateChild(ExpanderContentBorderName) as FrameworkElement;
            ClippingBorder = GetTemplateChild(ClippingBorderName) as Border;
            if (ExpanderContentBorder != null)
            {
                ExpanderContentBorder.Loaded += ExpanderArrowLoaded;
            }
        }

        /// <summary>
        /// Both overrides have empty bodies and do not call base, so the base class handling of
        /// left button presses on the control itself does not run.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
        }
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Returns when no template part was found, for example if an event fires before
        /// OnApplyTemplate.
        /// </summary>
        private void ExpanderExpandedStateChanged(object sender, RoutedEventArgs e)
        {
            if (ClippingBorder == null)
                return;

            if (IsExpanded)
            {
                ClippingBorder.Visibility = Visibility.Visible;
            }
            else
            {
                ClippingBorder.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Runs on Loaded, when ActualWidth and ActualHeight are known, so the rotation is centred
        /// on the part; a 24 by 24 part turns around (12, 12). The starting angle matches
        /// IsExpanded, so the arrow starts in place without animation.
        /// </summary>
        private void ExpanderArrowLoaded(object sender, RoutedEventArgs e)
        {
            RotateTransform = new RotateTransform(IsExpanded ? -180 : 0, ExpanderContentBorder.ActualWidth / 2, ExpanderContentBorder.ActualHeight / 2);
            ExpanderContentBorder.RenderTransform = RotateTransform;
        }

    }
}
