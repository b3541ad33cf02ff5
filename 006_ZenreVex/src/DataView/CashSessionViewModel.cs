/*
 * Turns one CashSession into bindable properties: its dates, length, winnings, a win graph and a
 * hands view. UpdateFromSession copies all of them from the session and builds a new graph and
 * hands view each time. RefreshCommand can run only while IsRefreshRequired is true. Running it
 * clears the flag, repeats UpdateFromSession and then awaits loading of the new graph.
 */
using System;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView.HandList;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Backs the view of one cash session: its time span, winnings, win graph and hands. All of
    /// it is rebuilt from CashSession on a refresh (after auto-imported hands joined the session).
    /// </summary>
    public class CashSessionViewModel : ObservableObject
    {
        private DateTime _dateStarts;
        private DateTime _dateEnds;
        private TimeSpan _length;
        private WinningsData _winningsData;
        private WinGraphReportViewModel _graph;
        private HandsTabsViewModel _hands;
        /// <summary>
        /// Nothing in this class sets it to true. It only gates RefreshCommand, and Refresh clears
        /// it.
        /// </summary>
        private bool _isRefreshRequired;

        public CashSessionViewModel(CashSession cashSession, IPlayersProvider players)
        {
            CashSession = cashSession;
            Players = players;
            // CanRefresh supplies the command's enabled state, so the command stays disabled until
            // IsRefreshRequired becomes true.
            RefreshCommand = new RelayCommand(Refresh, CanRefresh);
            // The constructor builds the graph but does not load it. Only Refresh calls LoadAsync.
            UpdateFromSession();
        }

        public CashSession CashSession { get; }

        public IPlayersProvider Players { get; }

        public DateTime DateStarts
        {
            get { return _dateStarts; }
            set
            {
                _dateStarts = value;
                RaisePropertyChanged(nameof(DateStarts));
            }
        }

        public DateTime DateEnds
        {
            get { return _dateEnds; }
            set
            {
                _dateEnds = value;
                RaisePropertyChanged(nameof(DateEnds));
            }
        }

        public TimeSpan Length
        {
            get { return _length; }
            set
            {
                _length = value;
                RaisePropertyChanged(nameof(Length));
            }
        }

        public WinningsData WinningsData
        {
            get { return _winningsData; }
            set
            {
                _winningsData = value;
                RaisePropertyChanged(nameof(WinningsData));
            }
        }

        public WinGraphReportViewModel Graph
        {
            get { return _graph; }
            set
            {
                _graph = value;
                RaisePropertyChanged(nameof(Graph));
            }
        }

        public HandsTabsViewModel Hands
        {
            get { return _hands; }
            set
            {
                _hands = value;
                RaisePropertyChanged(nameof(Hands));
            }
        }

        public bool IsRefreshRequired
        {
            get { return _isRefreshRequired; }
            set
            {
                _isRefreshRequired = value;
                RaisePropertyChanged(nameof(IsRefreshRequired));
            }
        }

        public ICommand RefreshCommand { get; }

        private void UpdateFromSession()
        {
            DateStarts = CashSession.DateStarts;
            DateEnds = CashSession.DateEnds;
            Length = CashSession.Length;
            WinningsData = CashSession.WinningsData;
            // Built from the session's hands, with false as the second argument.
            Graph = new WinGraphReportViewModel(CashSession.Hands, false);
            // The hands view gets the players wrapped in a FirstHitePlayerProvider, null as its
            // third argument, and a BitPotPolicyByPotSize.
            Hands = new HandsTabsViewModel(CashSession.Hands, new FirstHitePlayerProvider(Players), null, new BitPotPolicyByPotSize());
        }

        /// <summary>
        /// Clears the flag before rebuilding, so the command turns itself off. LoadAsync then runs
        /// on the Graph that UpdateFromSession has just replaced.
        /// </summary>
        private async void Refresh()
        {
            IsRefreshRequired = false;

            UpdateFromSession();
            await Graph.LoadAsync();
        }

        private bool CanRefresh()
        {
            return IsRefreshRequired;
        }
    }
}
