/*
 * Splits a report's hands into three tab view models (all hands, big losses and big wins) and
 * tracks which tab last raised its Selected event. The split runs once in the constructor through
 * IBigPotPolicy, and every tab gets the same focused player provider. Background comes from the
 * hand view config singleton at start, and again on each change published for it through the event
 * aggregator.
 */
namespace ZenreVex.DataView
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using global::Common;
    using Config;
    using DataModel;
    using HandList;
    using Properties;

    public class HandsTabsViewModel : ObservableObject
    {
        /// <summary>
        /// Passed on to every tab that CreateTabs builds.
        /// </summary>
        private readonly IFocusedPlayerProvider focusedPlayerProvider;
        /// <summary>
        /// Read only while CreateTabs runs in the constructor.
        /// </summary>
        private readonly IBigPotPolicy bigPotPolicy;
        
        private ObservableCollection<HandsTabViewModel> tabs;
        private HandsTabViewModel selectedTab;
        private string background;

        /// <summary>
        /// The hands of a report row or session in three tabs; the background follows the hand
        /// view settings. No hands (no report data loaded) give three empty tabs.
        /// </summary>
        public HandsTabsViewModel(List<ReportHandData> hands, IFocusedPlayerProvider focusedPlayerProvider, PlayerStatisticsData psd, IBigPotPolicy bigPotPolicy)
        {
            this.focusedPlayerProvider = focusedPlayerProvider;
            this.bigPotPolicy = bigPotPolicy;

            // Null hands become an empty list, so three tabs are always created.
            this.Tabs = this.CreateTabs(hands ?? new List<ReportHandData>());
            foreach (var tab in this.Tabs)
            {
                this.InitSelectedTab(tab);
            }

            // The current config is applied before subscribing, so Background is set even if no
            // change is ever published.
            this.OnBackgroundChanged(ConfigHandView.I);
            Workflow.EventAggregator.GetEvent<global::Common.CompositeEvents.SingletonChanged<ConfigHandView>>().Subscribe(this.OnBackgroundChanged);
        }

        public ObservableCollection<HandsTabViewModel> Tabs
        {
            get { return this.tabs; }
            set
            {
                this.tabs = value;
                this.RaisePropertyChanged(nameof(Tabs));
            }
        }

        public HandsTabViewModel SelectedTab
        {
            get { return this.selectedTab; }
            set
            {
                this.selectedTab = value;
                this.RaisePropertyChanged(nameof(SelectedTab));
            }
        }

        public string Background
        {
            get { return this.background; }
            set
            {
                this.background = value;
                this.RaisePropertyChanged(nameof(Background));
            }
        }
        
        /// <summary>
        /// Every hand goes into allHands. A hand the policy calls a big win is never tested for a
        /// big loss, so it lands in at most one of the other two lists.
        /// </summary>
        private ObservableCollection<HandsTabViewModel> CreateTabs(List<ReportHandData> listHands)
        {
            var allHands = new List<ReportHandData>();
            var biggestWinHands = new List<ReportHandData>();
            var biggestLossHands = new List<ReportHandData>();

            foreach (ReportHandData hand in listHands)
            {
                allHands.Add(hand);

                if (this.bigPotPolicy.IsBigWin(hand))
                {
                    biggestWinHands.Add(hand);
                }
                else if (this.bigPotPolicy.IsBigLoss(hand))
                {
                    biggestLossHands.Add(hand);
                }
            }
            
            // The tabs are ordered all hands, losses, wins, and each has a preset sort: date
            // played descending, net won descending and net won ascending.
            return new ObservableCollection<HandsTabViewModel>
            {
                new HandsTabViewModel(Poker.AllHands, allHands, this.focusedPlayerProvider)
                {
                    DatePlayerSortDirection = ListSortDirection.Descending
                },
                new HandsTabViewModel(Poker.BiggetstLosses, biggestLossHands, this.focusedPlayerProvider)
                {
                    NetWonSortDirection = ListSortDirection.Descending
                },
                new HandsTabViewModel(Poker.BiggestWins, biggestWinHands, this.focusedPlayerProvider)
                {
                    NetWonSortDirection = ListSortDirection.Ascending
                }
            };
        }
        
        private void InitSelectedTab(HandsTabViewModel handsTab)
        {
            // The handler sets SelectedTab to whatever the event passes. Nothing unsubscribes it,
            // so each tab keeps a reference to this view model.
            handsTab.Selected += hand => this.SelectedTab = hand;
        }

        private void OnBackgroundChanged(ConfigHandView configHandView)
        {
            this.Background = configHandView.BackgroundColor;
        }
    }
}
