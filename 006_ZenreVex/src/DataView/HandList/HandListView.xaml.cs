/*
 * A WPF list of hand views whose DataContext is either a lazily loaded collection built from hand
 * ids or a collection of ready hand props. The factory methods choose which collection is used.
 * The scroll handler pulls more items from the lazy collection near the bottom.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;

namespace ZenreVex.DataView.HandList
{
    /// <summary>
    /// Interaction logic for HandListView.xaml
    /// </summary>
    public partial class HandListView : UserControl
    {
        public HandListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stops a second load from starting while an awaited load is still running.
        /// </summary>
        private bool isLoadingHands;

        /// <summary>
        /// Hands are loaded ten at a time while the end of the list is in view.
        /// </summary>
        private async void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollViewer = (ScrollViewer)sender;
            // Example: with ScrollableHeight 400, an offset of 360 loads, because 360 is not below
            // 350. An offset of 340 waits.
            if (!(DataContext is HandViewsLazyCollection hands) || isLoadingHands || !hands.HasItemsToLoad() ||
                scrollViewer.VerticalOffset < scrollViewer.ScrollableHeight - 50)
                return;

            isLoadingHands = true;
            await hands.LoadNextAsync(10);
            isLoadingHands = false;
        }

        public const int ResctrictedHeightValue = 350;

        public static HandListView Create(List<HandIdViewProps> hands)
        {
            return new HandListView
            {
                DataContext = new HandViewsLazyCollection(hands, null, LogSessions.Main)
            };
        }

        public static HandListView Create(List<HandViewProps> hands)
        {
            return new HandListView
            {
                DataContext = new HandViewCollection(hands, LogSessions.Main)
            };
        }

        /// <summary>
        /// The cast throws InvalidCastException unless DataContext is an
        /// ObservableCollection&lt;HandViewProps&gt;.
        /// </summary>
        public void AddHand(HandViewProps hand)
        {
            ((ObservableCollection<HandViewProps>)DataContext).Add(hand);
        }

        /// <summary>
        /// Returns this so the call can be chained after Create.
        /// </summary>
        public HandListView RestrictHeight()
        {
            MaxHeight = ResctrictedHeightValue;
            return this;
        }
    }
}
