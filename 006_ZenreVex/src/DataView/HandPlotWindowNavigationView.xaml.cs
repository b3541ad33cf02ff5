/*
 * Previous and next buttons step through hands supplied by a navigation provider and pass each
 * hand reached to a callback that shows it. After every step, the buttons are enabled according to
 * the provider's availability flags.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public partial class HandPlotWindowNavigationView : UserControl
    {
        private readonly IHandPlotNavigationProvider navigationProvider;

        /// <summary>
        /// This callback is only ever invoked with a non-null hand.
        /// </summary>
        private readonly Action<Hand> showHand;

        /// <summary>
        /// showHand shows the hand stepped to.
        /// </summary>
        public HandPlotWindowNavigationView(IHandPlotNavigationProvider navigationProvider, Action<Hand> showHand)
        {
            this.navigationProvider = navigationProvider;
            this.showHand = showHand;
            InitializeComponent();
            // Sets the starting button state from the provider before any click.
            UpdateButtons();
        }

        private void OnPreviousClick(object sender, RoutedEventArgs e) => Show(navigationProvider.PreviousHand());

        private void OnNextClick(object sender, RoutedEventArgs e) => Show(navigationProvider.NextHand());

        /// <summary>
        /// A hand that can't be read (null) leaves the one shown.
        /// </summary>
        private void Show(Hand hand)
        {
            if (hand != null)
                showHand(hand);
            // The buttons are refreshed after every click, whether or not a hand was shown.
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            PreviousButton.IsEnabled = navigationProvider.IsPreviousHandAvailable;
            NextButton.IsEnabled = navigationProvider.IsNextHandAvailable;
        }
    }
}
