/*
 * Code-behind for a WPF item view whose Thumb children drag it and report each drag to a view
 * model. Drag start gives the item a shadow and lifts its parent above siblings. Drag deltas are
 * throttled to one per 50 ms and forwarded with the thumb's alignment. Drag completion removes the
 * shadow and lowers the parent again. Mouse enter and leave show or hide the selection border and
 * thumbs.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatPageItemView
    {
        public StatPageItemView()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty IsMouseOverThumbProperty =
            DependencyProperty.Register("IsMouseOverThumb", typeof(bool), typeof(StatPageItemView), new PropertyMetadata(false));

        public bool IsMouseOverThumb
        {
            get { return (bool)GetValue(IsMouseOverThumbProperty); }
            set { SetValue(IsMouseOverThumbProperty, value); }
        }

        public static readonly DependencyProperty DragObserverProperty =
            DependencyProperty.Register("DragObserver", typeof(IDragObserverViewModel), typeof(StatPageItemView), new PropertyMetadata(null));

        public IDragObserverViewModel DragObserver
        {
            get { return (IDragObserverViewModel)GetValue(DragObserverProperty); }
            set { SetValue(DragObserverProperty, value); }
        }

        /// <summary>
        /// Time of the last forwarded delta, starting at construction time; VerticalMove reads and
        /// resets it.
        /// </summary>
        private DateTime _distanceTime = DateTime.Now;

        private void VerticalMove(object sender, DragDeltaEventArgs e)
        {
            var timeDiff = (DateTime.Now - _distanceTime);
            // Deltas arriving within 50 ms of the last forwarded one are ignored; at 20 ms
            // spacing, roughly every third is passed on.
            if (timeDiff.TotalMilliseconds < 50)
            {
                return;
            }

            _distanceTime = DateTime.Now;

            // Passing the thumb's alignments lets the observer tell which thumb is being dragged.
            Director.OnDragDelta(e.HorizontalChange.RoundDeviation(), e.VerticalChange.RoundDeviation(), (sender as Thumb).HorizontalAlignment, (sender as Thumb).VerticalAlignment);

        }

        private void OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            Effect = null;

            if (VisualTreeHelper.GetParent(this) is UIElement parent)
                Panel.SetZIndex(parent, 0);

            Director.OnDragCompleted();
        }

        private void OnDragStarted(object sender, DragStartedEventArgs e)
        {
            // The shadow resource is looked up only when no effect is set yet.
            if (Effect == null)
            {
                Effect = (Effect)(sender as Thumb).FindResource("DraggingShadow");
            }

            // Z-index 1 draws the dragged item above siblings at 0; OnDragCompleted sets it back
            // to 0.
            if (VisualTreeHelper.GetParent(this) is UIElement parent)
                Panel.SetZIndex(parent, 1);

            Director.OnDragStarted(ActualWidth, ActualHeight);
        }

        private void StatPageItemView_OnMouseEnter(object sender, MouseEventArgs e)
        {
            SelectionBorder.Opacity = 1;

            // Only Thumbs that are direct children of RootGrid are affected.
            foreach (var thumb in RootGrid.Children.OfType<Thumb>())
            {
                thumb.Opacity = 1;
            }
        }

        private void StatPageItemView_OnMouseLeave(object sender, MouseEventArgs e)
        {
            SelectionBorder.Opacity = 0;

            foreach (var thumb in RootGrid.Children.OfType<Thumb>())
            {
                thumb.Opacity = 0;
            }
        }

        /// <summary>
        /// Uses DragObserver when set, otherwise the DataContext if it implements the interface.
        /// </summary>
        private IDragObserverViewModel Director => DragObserver ?? DataContext as IDragObserverViewModel;
    }
}
