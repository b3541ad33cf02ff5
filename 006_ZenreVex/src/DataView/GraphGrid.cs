/*
 * Draws a chart's background grid and computes playing time for a series of dated hands. GraphGrid
 * places each GraphGridLineData at a fractional Offset inside a plot area, picks a pen and label
 * brush from its flags, and draws an optional label in the margin it keeps free. HandsFlowHelper
 * walks the hands in the order given and sums only the gaps shorter than an inactivity limit. For
 * the table average it also weights each gap by how many tables were recently active.
 */
using Common;
using ZenreVex.DataModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace ZenreVex.DataView
{
    public class GraphGrid : FrameworkElement
    {
        /// <summary>
        /// Assigning a new list redraws the grid through AffectsRender, but changing items inside
        /// the same list raises no change by itself.
        /// </summary>
        public static readonly DependencyProperty VerticalLinesProperty = DependencyProperty.Register("VerticalLines", typeof(List<GraphGridLineData>), typeof(GraphGrid), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty HorizontalLinesProperty = DependencyProperty.Register("HorizontalLines", typeof(List<GraphGridLineData>), typeof(GraphGrid), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty Brush1Property = DependencyProperty.Register("Brush1", typeof(Brush), typeof(GraphGrid), new PropertyMetadata(null));
        public static readonly DependencyProperty Brush2Property = DependencyProperty.Register("Brush2", typeof(Brush), typeof(GraphGrid), new PropertyMetadata(null));
        public static readonly DependencyProperty Brush3Property = DependencyProperty.Register("Brush3", typeof(Brush), typeof(GraphGrid), new PropertyMetadata(null));
      

        public List<GraphGridLineData> VerticalLines
        {
            get { return (List<GraphGridLineData>)GetValue(VerticalLinesProperty); }
            set { SetValue(VerticalLinesProperty, value); }
        }

        public List<GraphGridLineData> HorizontalLines
        {
            get { return (List<GraphGridLineData>)GetValue(HorizontalLinesProperty); }
            set { SetValue(HorizontalLinesProperty, value); }
        }

        public Brush Brush1
        {
            get { return (Brush)GetValue(Brush1Property); }
            set { SetValue(Brush1Property, value); }
        }
        public Brush Brush2
        {
            get { return (Brush)GetValue(Brush2Property); }
            set { SetValue(Brush2Property, value); }
        }
        public Brush Brush3
        {
            get { return (Brush)GetValue(Brush3Property); }
            set { SetValue(Brush3Property, value); }
        }

        /// <summary>
        /// Built from whatever Brush1 holds on first read, then frozen and reused, so later Brush1
        /// changes do not rebuild it. Pen2 and Pen3 work the same way, with widths 0.5 and 1.
        /// </summary>
        private Pen pen1;
        public Pen Pen1
        {
            get
            {
                if (pen1 == null)
                {
                    pen1 = new Pen(Brush1, 0.5);
                    pen1.Freeze();
                }

                return pen1;
            }
        }

        private Pen pen2;
        public Pen Pen2
        {
            get
            {
                if (pen2 == null)
                {
                    pen2 = new Pen(Brush2, 0.5);
                    pen2.Freeze();
                }

                return pen2;
            }
        }
        
        private Pen pen3;
        public Pen Pen3
        {
            get
            {
                if (pen3 == null)
                {
                    pen3 = new Pen(Brush3, 1);
                    pen3.Freeze();
                }

                return pen3;
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Leaves 50 px on the right and 20 px at the bottom for labels. For a 450 by 220
            // control the plot area is 400 by 200, so an Offset of 0.25 puts a vertical line at x
            // = 100.
            var contentOffsetSpace = new Size(50, 20);
            var areaSize = new Size(this.RenderSize.Width - contentOffsetSpace.Width,
                                   this.RenderSize.Height - contentOffsetSpace.Height);

            // A null vertical list ends rendering here, so the horizontal lines are then not drawn
            // either.
            if (this.VerticalLines == null)
                return;

            foreach (var line in VerticalLines)
            {
                // IsHighlightedAxe wins over IsMainAxe, and a line with neither flag uses the thin
                // Pen1.
                var pen = line.IsHighlightedAxe ? this.Pen2 : (line.IsMainAxe ? this.Pen3 : this.Pen1);

                drawingContext.DrawLine(pen, new System.Windows.Point(line.Offset * areaSize.Width, 0),
                    new System.Windows.Point(line.Offset * areaSize.Width, areaSize.Height));

                if (line.Title != null)
                {
                    var brush = line.IsTitleHighlighed ? this.Brush3 : this.Brush2;

                    var textElement = CreateFormattedText(line.Title, brush, 12);

                    // Centres the label horizontally on the line, 5 px below the plot area, inside
                    // the bottom margin.
                    drawingContext.DrawText(textElement,
                        new System.Windows.Point(line.Offset * areaSize.Width - textElement.Width / 2,
                            areaSize.Height + 5));
                }
            }

            if (this.HorizontalLines == null)
                return;

            foreach (var line in HorizontalLines)
            {
                var pen = line.IsHighlightedAxe ? this.Pen2 : (line.IsMainAxe ? this.Pen3 : this.Pen1);

                drawingContext.DrawLine(pen, new System.Windows.Point(0, areaSize.Height * line.Offset),
                    new System.Windows.Point(areaSize.Width, areaSize.Height * line.Offset));

                if (line.Title != null)
                {
                    var brush = line.IsTitleHighlighed ? this.Brush3 : this.Brush2;

                    var textElement = CreateFormattedText(line.Title, brush, 12);

                    // Places the label 5 px right of the plot area, centred vertically on the
                    // line.
                    drawingContext.DrawText(textElement,
                        new System.Windows.Point(areaSize.Width + 5,
                            areaSize.Height * line.Offset - textElement.Height / 2));
                }
            }
        }

        private FormattedText CreateFormattedText(string text, Brush brush, double fontSize)
        {
            return new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, Common.FontProvider.Roboto, fontSize,
                brush);
        }
    }

    public class HandsFlowHelper
    {
        /// <summary>
        /// A gap of 6 minutes or more between consecutive hands counts as a break and adds no
        /// playing time. A table counts as active while its latest hand is under 4 minutes old.
        /// </summary>
        public static TimeSpan MinInactiveInterval;
        public static TimeSpan MaxHandInterval;

        static HandsFlowHelper()
        {
            MinInactiveInterval = TimeSpan.FromSeconds(360);

            MaxHandInterval = TimeSpan.FromSeconds(240);
        }

        /// <summary>
        /// Returns the time-weighted average number of tables played at once and passes the summed
        /// playing time out through timePlayed. Hands at 0 s on A, 60 s on B and 120 s on A give
        /// two 60 s gaps, each with two tables active, so 240 s over 120 s yields 2.0. If no gap is
        /// counted, 0 is divided by 0 and the result is NaN.
        /// </summary>
        public static double GetAveragePlayedTables(IEnumerable<ReportHandData> handGraphDatas, out TimeSpan timePlayed)
        {
            var tables = new Dictionary<int, DateTime>();

            timePlayed = new TimeSpan(0);
            var avgTables = new TimeSpan(0);
            DateTime? lastDate = null;

            foreach (var handGraphData in handGraphDatas)
            {

                tables.AddOrSet(handGraphData.TableNameMask, handGraphData.Date);

                if (lastDate == null)
                {
                    lastDate = handGraphData.Date;
                    continue;
                }

                var interval = handGraphData.Date - lastDate.Value;

                if (interval < MinInactiveInterval)
                {
                    timePlayed = timePlayed + interval;
                    // Each gap is multiplied by the number of tables whose latest hand is under
                    // 240 s before this one, with a floor of 1.
                    avgTables = avgTables + interval.Multiply(Math.Max(1, tables.Values.Count(x => handGraphData.Date - x < MaxHandInterval)));
                }

                lastDate = handGraphData.Date;
            }

            return (double)avgTables.Ticks / timePlayed.Ticks;
        }

        /// <summary>
        /// Sums the gaps between neighbouring dates that are under 6 minutes. For 0, 2, 10 and 11
        /// minutes it returns 3 minutes, because the 8-minute gap is dropped. Empty or single-date
        /// input returns zero.
        /// </summary>
        public static TimeSpan GetTimePlayed(IEnumerable<DateTime> dates)
        {
            var timePlayed = new TimeSpan(0);
            DateTime? lastDate = null;

            foreach (var date in dates)
            {
                if (lastDate == null)
                {
                    lastDate = date;
                    continue;
                }

                TimeSpan interval = date - lastDate.Value;

                if (interval < MinInactiveInterval)
                    timePlayed = timePlayed + interval;

                lastDate = date;
            }

            return timePlayed;
        }
    }

    /// <summary>
    /// Offset is a fraction of the plot area, measured from the left for vertical lines and from
    /// the top for horizontal ones. A null Title draws no label.
    /// </summary>
    public class GraphGridLineData
    {
        public double Offset;
        public string Title;
        public bool IsHighlightedAxe;
        public bool IsMainAxe;
        public bool IsTitleHighlighed;
    }
} 
