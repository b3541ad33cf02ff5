/*
 * Presents one tournament session to the WPF view by copying the session's dates, totals and
 * tournament rows into change-notifying properties, building a winnings graph, and building a
 * hands view for whichever tournament is selected. UpdateFromSession is the single place these
 * properties are filled, and both the constructor and Refresh use it. Hand data is read from the
 * shared PlayerStatisticsData only when needed and is filtered by tournament id. Refresh runs only
 * while IsRefreshRequired is true; it re-reads the same session object and then reloads the graph.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class TournamentSessionViewModel : ObservableObject
    {
        public TournamentSessionViewModel(TournamentSession session, PlayerStatisticsData psd, IPlayersProvider playersProvider)
        {
            RefreshCommand = new RelayCommand(Refresh, CanRefresh);
            UpdateFromSession(session, psd, playersProvider);
        }

        private TournamentSession _session;
        public TournamentSession Session
        {
            get { return _session; }
            set { _session = value; }
        }

        private PlayerStatisticsData _psd;
        public PlayerStatisticsData Psd
        {
            get { return _psd; }
            set { _psd = value; }
        }

        private IPlayersProvider _players;
        public IPlayersProvider Players
        {
            get { return _players; }
            set { _players = value; }
        }

        /// <summary>
        /// Reads the session as it is now, so changes made to the same TournamentSession since the
        /// last call show up after a Refresh. SelectedTournament and Hands are not touched here and
        /// keep their earlier values.
        /// </summary>
        private void UpdateFromSession(TournamentSession session, PlayerStatisticsData psd, IPlayersProvider playersProvider)
        {
            Session = session;
            Psd = psd;
            Players = playersProvider;
            DateStarts = session.DateStarts;
            // Keeps the displayed end no earlier than the start: if the session end is at or
            // before its start, both dates show the start.
            DateEnds = session.DateEnds > session.DateStarts ? session.DateEnds : session.DateStarts;
            WinningsData = session.WinData;
            Length = session.Length;
            // The graph gets the tournament summaries now but gets its hand data through a
            // callback, so hands are gathered only when the graph asks for them.
            Graph = new TournamentsWinGraphViewModel(
				session.Tournaments.Select(r => r.Summary).ToList(),
				null,
				session.Currency,
				() =>
				{
					// Takes the lock on psd so the read of ReportData does not interleave with
					// other code that locks the same object.
					lock(psd)
					{
						// With no report data loaded, the graph gets an empty list rather than
						// null.
						if (psd.ReportData == null) return new List<ReportHandData>();
						// A set of the session's tournament ids makes each hand's membership test
						// a single lookup instead of a scan of the tournament rows.
						var sessionTournamentsHashSet = session.Tournaments.Select(x => x.TournamentInfo.Id).ToHashSet();
						return psd.ReportData.TourneysDatas.Where(x => sessionTournamentsHashSet.Contains(x.TournamentId)).ToList();
					}
				});
			// The collection is a copy of the session's list, so later appends by
			// TournamentSession.Add do not reach the view until the next UpdateFromSession.
			Tournaments = new ObservableCollection<LastTournamentsReportRow>(session.Tournaments);
			TournamentsView = new ListCollectionView(Tournaments);
			TournamentsCount = Tournaments.Count;
            // Summary and WinningsData both point to the same TournamentsWinData instance.
            Summary = session.WinData;
            TotalRebuysCount = session.RebuysCount;
            Currency = session.Currency;
        }
        private DateTime _dateStarts;
        public DateTime DateStarts
        {
            get { return _dateStarts; }
            set
            {
                _dateStarts = value;
                RaisePropertyChanged("DateStarts");
            }
        }

        private DateTime _dateEnds;
        public DateTime DateEnds
        {
            get { return _dateEnds; }
            set
            {
                _dateEnds = value;
                RaisePropertyChanged("DateEnds");
            }
        }

        private TimeSpan _length;
        public TimeSpan Length
        {
            get { return _length; }
            set
            {
                _length = value;
                RaisePropertyChanged("Length");
            }
        }

        private TournamentsWinData _winningsData;
        public TournamentsWinData WinningsData
        {
            get { return _winningsData; }
            set
            {
                _winningsData = value;
                RaisePropertyChanged("WinningsData");
            }
        }

        private Currencies _currency;
        public Currencies Currency 
        {
            get { return _currency; }
            set
            {
                _currency = value;
                RaisePropertyChanged("Currency");
            }
        }

        private ObservableCollection<LastTournamentsReportRow> _tournaments;
        public ObservableCollection<LastTournamentsReportRow> Tournaments
        {
            get { return _tournaments; }
            set
            {
                _tournaments = value;
                RaisePropertyChanged("Tournaments");
            }
        }

        private ListCollectionView _tournamentsView;
        public ListCollectionView TournamentsView
        {
            get { return _tournamentsView; }
            set
            {
                _tournamentsView = value;
                RaisePropertyChanged("TournamentsView");
            }
        }

        private TournamentsWinData _summary;
        public TournamentsWinData Summary
        {
            get { return _summary; }
            set
            {
                _summary = value;
                RaisePropertyChanged("Summary");
            }
        }

        private int _totalRebuysCount;
        public int TotalRebuysCount
        {
            get { return _totalRebuysCount; }
            set
            {
                _totalRebuysCount = value;
                RaisePropertyChanged("TotalRebuysCount");
            }
        }

        private int _tournamentsCount;
        public int TournamentsCount
        {
            get { return _tournamentsCount; }
            set
            {
                _tournamentsCount = value;
                RaisePropertyChanged("TournamentsCount");
            }
        }

        private TournamentsWinGraphViewModel _graph;
        public TournamentsWinGraphViewModel Graph
        {
            get { return _graph; }
            set
            {
                _graph = value;
                RaisePropertyChanged("Graph");
            }
        }

        private HandsTabsViewModel _hands;
        public HandsTabsViewModel Hands
        {
            get { return _hands; }
            set
            {
                _hands = value;
                RaisePropertyChanged("Hands");
            }
        }

        private LastTournamentsReportRow _selectedTournament;
        public LastTournamentsReportRow SelectedTournament
        {
            get { return _selectedTournament; }
            set
            {
                _selectedTournament = value;
                RaisePropertyChanged("SelectedTournament");
                // Clearing the selection leaves the previous Hands view in place; a new selection
                // replaces it.
                if (value != null)
                {
                    var psd = Psd.ReportData;
                    // Picks the hands of the selected tournament only; when no report data is
                    // loaded, a null list is passed on.
                    List<ReportHandData> hands = psd == null ? null : psd.TourneysDatas.Where(x => x.TournamentId == value.TournamentInfo.Id).ToList();
                    Hands = new HandsTabsViewModel(hands, new FirstHitePlayerProvider(Players), Psd, new BigPotPolicyTournaments());
                }
            }
        }

        /// <summary>
        /// Within this class only Refresh writes it, setting it to false; setting it true is what
        /// lets CanRefresh allow RefreshCommand.
        /// </summary>
        private bool isRefreshRequired = false;
        public bool IsRefreshRequired
        {
            get { return isRefreshRequired; }
            set
            {
                isRefreshRequired = value;
                RaisePropertyChanged("IsRefreshRequired");
            }
        }

        private ICommand _refreshCommand;
        public ICommand RefreshCommand
        {
            get { return _refreshCommand; }
            set { _refreshCommand = value; }
        }

        /// <summary>
        /// Clears the flag before rebuilding, so CanRefresh reports false while the update and the
        /// asynchronous graph load run; the load is awaited on the newly built graph, not on the
        /// one shown before.
        /// </summary>
        private async void Refresh()
        {
            IsRefreshRequired = false;

            UpdateFromSession(Session, Psd, Players);
            if (Graph != null)
            {
                await Graph.LoadAsync();
            }
        }

        private bool CanRefresh()
        {
            return IsRefreshRequired;
        }
    }
}
