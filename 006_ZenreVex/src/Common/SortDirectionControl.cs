using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenreVex.Common
{
    /// <summary>
    /// Control that can change the sort direction.
    /// </summary>
    public class SortDirectionControl : ContentControl
    {
        /// <summary>
        /// Id of the sort direction property.
        /// </summary>
        public static readonly DependencyProperty SortDirectionProperty;

        /// <summary>
        /// The sort direction of the column. Null if no sorting is applied.
        /// </summary>
        public ListSortDirection? SortDirection
        {
            get => (ListSortDirection?)this.GetValue(SortDirectionProperty);
            set => this.SetValue(SortDirectionProperty, value);
        }


        /// <summary>
        /// Called when the sort direction changes.
        /// </summary>
        /// <param name="d"> Object on which the properties change.</param>
        /// <param name="e"> Event args.</param>
        private static void OnSortDirectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Called when the control has been initialized.
        /// </summary>
        /// <param name="e">    Event args.</param>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Subscribed after base initialization; the handler is never removed, which only
            // matters if the control outlives its own event source.
            MouseLeftButtonUp += OnMouseLeftButtonUp;
        }

        /// <summary>
        /// Called when the left mouse button is released.
        /// </summary>
        /// <param name="sender">   Sender of the message.</param>
        /// <param name="e">        Event args.</param>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A first click on an unsorted control starts descending, and later clicks alternate
            // between descending and ascending; it never returns to null by clicking.
            if (SortDirection == null)
                SortDirection = ListSortDirection.Descending;
            else
                SortDirection = SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SortDirectionControl"/> class.
        /// </summary>
        public SortDirectionControl()
        {
        }

        /// <summary>
        /// Initializes the class.
        /// </summary>
        static SortDirectionControl()
        {
            // The change callback is registered but empty, so any reaction to the direction has to
            // come from bindings on SortDirection.
            SortDirectionProperty = DependencyProperty.Register("SortDirection", typeof(ListSortDirection?), typeof(SortDirectionControl), new PropertyMetadata(default(ListSortDirection?), OnSortDirectionChanged));
        }
    }
}
