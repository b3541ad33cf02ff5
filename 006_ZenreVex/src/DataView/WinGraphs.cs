/*
 * Draws win-graph series and the markers for one highlighted point as light WPF elements that
 * render straight into a DrawingContext. WinGraphLines joins consecutive WinGraphPoint entries
 * with line segments, one colored series each for AmountWon, AllinEv, AmountWonAtSd and
 * AmountWonWithoutSd. WinGraphHighlightedPoints draws a dot on each visible series for a single
 * point. Both classes carry the same four visibility flags, so setting them alike on both keeps
 * dots only on lines that are shown. Every point goes through Scale with the element's current
 * RenderSize, so the drawing follows the element's size on each render; GraphLineMarker pairs a
 * Brush string and Name with an observable IsActive flag.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Observable so bound views update when IsActive toggles; Brush and Name are plain properties
    /// and raise no notification.
    /// </summary>
    public class GraphLineMarker : ObservableObject
    {
        /// <summary>
        /// Held as a string, not as a Brush object.
        /// </summary>
        public string Brush { get; set; }
        public string Name { get; set; }
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                _isActive = value;
                // Raises the notification on every set, even when the value is unchanged.
                RaisePropertyChanged("IsActive");
            }
        }
        bool _isActive;
    }

    public class WinGraphHighlightedPoints : FrameworkElement
    {
        /// <summary>
        /// AffectsRender makes a new HighlightedPoint call OnRender again; null means nothing is
        /// drawn.
        /// </summary>
        public static readonly DependencyProperty HighlightedPointProperty =
            DependencyProperty.Register("HighlightedPoint", typeof(WinGraphPoint?), typeof(WinGraphHighlightedPoints),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Plain PropertyMetadata, so unlike the other properties here a change to Foreground does
        /// not by itself request a re-render.
        /// </summary>
        public static readonly DependencyProperty ForegroundProperty =
            DependencyProperty.Register("Foreground", typeof(Brush), typeof(WinGraphHighlightedPoints), new PropertyMetadata());

        /// <summary>
        /// Each visibility flag defaults to true and re-renders on change, so all four dots show
        /// unless they are turned off.
        /// </summary>
        public static readonly DependencyProperty IsNetWonVisibleProperty =
            DependencyProperty.Register("IsNetWonVisible", typeof(bool), typeof(WinGraphHighlightedPoints),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty IsAllinEvVisibleProperty =
            DependencyProperty.Register("IsAllinEvVisible", typeof(bool), typeof(WinGraphHighlightedPoints),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty IsWonAtSdVisibleProperty =
            DependencyProperty.Register("IsWonAtSdVisible", typeof(bool), typeof(WinGraphHighlightedPoints),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty IsWonWithoutSdVisibleProperty =
            DependencyProperty.Register("IsWonWithoutSdVisible", typeof(bool), typeof(WinGraphHighlightedPoints),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

        public WinGraphPoint? HighlightedPoint
        {
            get { return (WinGraphPoint?)GetValue(HighlightedPointProperty); }
            set { SetValue(HighlightedPointProperty, value); }
        }

        public Brush Foreground
        {
            get { return (Brush)GetValue(ForegroundProperty); }
            set { SetValue(ForegroundProperty, value); }
        }

        public bool IsNetWonVisible
        {
            get { return (bool)GetValue(IsNetWonVisibleProperty); }
            set { SetValue(IsNetWonVisibleProperty, value); }
        }

        public bool IsAllinEvVisible
        {
            get { return (bool)GetValue(IsAllinEvVisibleProperty); }
            set { SetValue(IsAllinEvVisibleProperty, value); }
        }

        public bool IsWonAtSdVisible
        {
            get { return (bool)GetValue(IsWonAtSdVisibleProperty); }
            set { SetValue(IsWonAtSdVisibleProperty, value); }
        }

        public bool IsWonWithoutSdVisible
        {
            get { return (bool)GetValue(IsWonWithoutSdVisibleProperty); }
            set { SetValue(IsWonWithoutSdVisibleProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // With no highlighted point the element draws nothing at all.
            if (!HighlightedPoint.HasValue)
                return;

            // Each dot has radius 2.5 and sits at the point's X and the matching series value,
            // passed through Scale with the current width and height. For the same point and size
            // it lands on the vertex WinGraphLines draws for that series.
            if (IsNetWonVisible)
                drawingContext.DrawEllipse(Foreground, null, new Point(HighlightedPoint.Value.X, HighlightedPoint.Value.AmountWon).Scale(RenderSize.Width, RenderSize.Height), 2.5, 2.5);

            if (IsAllinEvVisible)
                drawingContext.DrawEllipse(Foreground, null, new Point(HighlightedPoint.Value.X, HighlightedPoint.Value.AllinEv).Scale(RenderSize.Width, RenderSize.Height), 2.5, 2.5);

            if (IsWonAtSdVisible)
                drawingContext.DrawEllipse(Foreground, null, new Point(HighlightedPoint.Value.X, HighlightedPoint.Value.AmountWonAtSd).Scale(RenderSize.Width, RenderSize.Height), 2.5, 2.5);

            if (IsWonWithoutSdVisible)
                drawingContext.DrawEllipse(Foreground, null,
                    new Point(HighlightedPoint.Value.X, HighlightedPoint.Value.AmountWonWithoutSd).Scale(
                        RenderSize.Width, RenderSize.Height), 2.5, 2.5);
        }
    }

    public class WinGraphLines : FrameworkElement
    {
        /// <summary>
        /// The list is read on each render. AffectsRender fires only when the property is set to a
        /// different list, so changing items inside the same list does not by itself redraw.
        /// </summary>
        public static readonly DependencyProperty PointsProperty =
            DependencyProperty.Register("Points", typeof(List<WinGraphPoint>), typeof(WinGraphLines),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty IsNetWonVisibleProperty =
            DependencyProperty.Register("IsNetWonVisible", typeof(bool), typeof(WinGraphLines),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty IsAllinEvVisibleProperty =
            DependencyProperty.Register("IsAllinEvVisible", typeof(bool), typeof(WinGraphLines),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty IsWonAtSdVisibleProperty =
            DependencyProperty.Register("IsWonAtSdVisible", typeof(bool), typeof(WinGraphLines),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty IsWonWithoutSdVisibleProperty =
            DependencyProperty.Register("IsWonWithoutSdVisible", typeof(bool), typeof(WinGraphLines),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// One frozen pen per series, each 2 wide and shared by all instances.
        /// </summary>
        private static readonly Pen WonPen;
        private static readonly Pen AllinEvPen;
        private static readonly Pen WonAtSdPen;
        private static readonly Pen WonWithoutSdPen;

        public List<WinGraphPoint> Points
        {
            get { return (List<WinGraphPoint>)GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        public bool IsNetWonVisible
        {
            get { return (bool)GetValue(IsNetWonVisibleProperty); }
            set { SetValue(IsNetWonVisibleProperty, value); }
        }

        public bool IsAllinEvVisible
        {
            get { return (bool)GetValue(IsAllinEvVisibleProperty); }
            set { SetValue(IsAllinEvVisibleProperty, value); }
        }

        public bool IsWonAtSdVisible
        {
            get { return (bool)GetValue(IsWonAtSdVisibleProperty); }
            set { SetValue(IsWonAtSdVisibleProperty, value); }
        }

        public bool IsWonWithoutSdVisible
        {
            get { return (bool)GetValue(IsWonWithoutSdVisibleProperty); }
            set { SetValue(IsWonWithoutSdVisibleProperty, value); }
        }

        static WinGraphLines()
        {
            // ToBrush turns the hex color string into the pen's brush; freezing each pen makes it
            // read-only and cheaper to draw.
            WonPen = new Pen("#11bb73".ToBrush(), 2);
            WonPen.Freeze();
            AllinEvPen = new Pen("#fdff51".ToBrush(), 2);
            AllinEvPen.Freeze();
            WonAtSdPen = new Pen("#3c9ff4".ToBrush(), 2);
            WonAtSdPen.Freeze();
            WonWithoutSdPen = new Pen("#e53e74".ToBrush(), 2);
            WonWithoutSdPen.Freeze();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // A null or empty list draws nothing, and a single point also draws nothing because
            // the loop starts at index 1.
            if (Points == null || Points.Count == 0)
                return;

            // Each segment runs from prev to current, so n points give n - 1 segments per visible
            // series; 3 points give segments 0–1 and 1–2.
            var prev = Points[0];

            for (int i = 1; i < Points.Count; i++)
            {
                var current = Points[i];

                // The series are drawn in a fixed order within each step, so a later series covers
                // an earlier one where their segments overlap.
                if (IsAllinEvVisible)
                    drawingContext.DrawLine(AllinEvPen, new Point(prev.X, prev.AllinEv).Scale(RenderSize.Width, RenderSize.Height), new Point(current.X, current.AllinEv).Scale(RenderSize.Width, RenderSize.Height));

                if (IsWonAtSdVisible)
                    drawingContext.DrawLine(WonAtSdPen, new Point(prev.X, prev.AmountWonAtSd).Scale(RenderSize.Width, RenderSize.Height), new Point(current.X, current.AmountWonAtSd).Scale(RenderSize.Width, RenderSize.Height));

                if (IsWonWithoutSdVisible)
                    drawingContext.DrawLine(WonWithoutSdPen, new Point(prev.X, prev.AmountWonWithoutSd).Scale(RenderSize.Width, RenderSize.Height),
                        new Point(current.X, current.AmountWonWithoutSd).Scale(RenderSize.Width, RenderSize.Height));

                // AmountWon is drawn last in each step, so its segment sits above the other
                // series.
                if (IsNetWonVisible)
                    drawingContext.DrawLine(WonPen, new Point(prev.X, prev.AmountWon).Scale(RenderSize.Width, RenderSize.Height), new Point(current.X, current.AmountWon).Scale(RenderSize.Width, RenderSize.Height));

                // Advancing prev makes the next segment start where this one ended, keeping each
                // series one connected line.
                prev = current;
            }
        }
    }
}
