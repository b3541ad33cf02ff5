/*
 * A templated control whose button toggles a popup listing hands. When the popup opens, each hand
 * from the GetSourceHands delegate is handed to DispatcherHelper.Invoke at Background priority. A
 * hand is skipped if its GameNumber was already added; otherwise its props are built with Heroname
 * as player and appended to the template's manual hand list. The created HandView is then passed
 * to HandViewAdded subscribers. The template must supply PART_Popup, PART_RootButton and
 * PART_HandListViewManual.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandList
{
    public class HandsMenu : Control
    {
        public static readonly DependencyProperty HeronameProperty;
        public static readonly DependencyProperty MaxPopupHeightProperty;
        private Action<HandView> _handViewAdded;

        /// <summary>
        /// Game numbers already shown. The list is never cleared here, so reopening the popup adds
        /// only hands not added before.
        /// </summary>
        public List<long> _addedHandsToPopup = new List<long>();
        private Button _rootButton;

        private HandListViewManual _handListView;

        private Func<IEnumerable<Hand>> _handsSource;

        static HandsMenu()
        {
            // The default of infinity leaves the popup unbounded unless a height is set.
            MaxPopupHeightProperty = DependencyProperty.Register("MaxPopupHeight", typeof (double), typeof (HandsMenu), new PropertyMetadata(double.PositiveInfinity));
            HeronameProperty = DependencyProperty.Register("Heroname", typeof(string), typeof(HandsMenu), new PropertyMetadata(null));
        }

        public event Action<HandView> HandViewAdded
        {
            add
            {
                _handViewAdded += value;
            }

            remove
            {
                _handViewAdded -= value;
            }
        }

        private Button RootButton
        {
            get
            {
                if(_rootButton == null)
                {
                    _rootButton = (Button)GetTemplateChild("PART_RootButton");
                }

                return _rootButton;
            }
        }

        private Popup Popup
        {
            // Unlike the other parts, this one is not cached, so each access looks the part up in
            // the template again.
            get { return (Popup)GetTemplateChild("PART_Popup"); }
        }

        private HandListViewManual HandListView
        {
            get
            {
                if(_handListView == null)
                {
                    _handListView = (HandListViewManual)GetTemplateChild("PART_HandListViewManual");
                }

                return _handListView;
            }
        }

        public Func<IEnumerable<Hand>> GetSourceHands
        {
            get { return _handsSource; }
            set { _handsSource = value; }
        }

        public string Heroname
        {
            get { return (string)GetValue(HeronameProperty); }
            set { SetValue(HeronameProperty, value); }
        }

        public double MaxPopupHeight
        {
            get { return (double)GetValue(MaxPopupHeightProperty); }
            set { SetValue(MaxPopupHeightProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            if(RootButton != null)
            {
                RootButton.Click += OnRootButtonClick;
            }

            // Copied once when the template is applied, so later MaxPopupHeight changes do not
            // reach the popup.
            Popup.MaxHeight = MaxPopupHeight;
        }

        private void OnRootButtonClick(object sender, RoutedEventArgs e)
        {
            Popup.IsOpen = !Popup.IsOpen;

            // Closing only toggles the popup. Source hands are fetched only on opening, so
            // GetSourceHands must be set before then.
            if(!Popup.IsOpen) return;

            foreach(var hand in GetSourceHands())
            {
                AddHand(hand);
            }
        }

        private void AddHand(Hand hand)
        {
            DispatcherHelper.Invoke(() =>
            {
                // Checked again inside the dispatched work, so hands are not added if the popup
                // was closed in the meantime.
                if(!Popup.IsOpen)
                {
                    return;
                }

                if(_addedHandsToPopup.Contains(hand.GameNumber))
                {
                    return;
                }

                _handViewAdded(HandListView.AddHand(HandViewProps.Create(hand).Player(Heroname).Build()));
                _addedHandsToPopup.Add(hand.GameNumber);
            }, DispatcherPriority.Background);
        }

        public void CloseMenu()
        {
            Popup.IsOpen = false;
        }
    }
}
