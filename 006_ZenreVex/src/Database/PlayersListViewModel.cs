/*
 * Maintains the WPF players list: it builds one row per player alias and per individual player,
 * filters the rows with the filter for the current cash or tournament mode, can sort them by hand
 * count, and publishes them as a ListCollectionView. Rebuilds come from the repository finishing
 * its load, events from the event aggregator (imported hands and summaries, alias edits, cleared
 * statistics), filter changes, mode switches and the refresh command. All rebuilds go through
 * UpdateAllPlayers, which lets one build run at a time and does the row building on a background
 * task. Search results are built separately into FoundPlayers. The current mode and both filters
 * are stored in ConfigPlayersList, so they carry over between sessions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.SearchDialog;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Passed to its SearchBoxViewModel as the observer, so the search methods below are called
    /// back by that search box.
    /// </summary>
    public class PlayersListViewModel : ObservableObject, ISearchBoxObserver
    {

        /// <summary>
        /// Replaced at the start of each build. The build loop checks it before adding each row,
        /// and the result is published only if it was not cancelled; ClearPlayers cancels it.
        /// </summary>
        private CancellationTokenSource _cts;
        private PlayersRepository _playersRepository = Workflow.Get<PlayersRepository>();
        private PlayersBaseStatsRepository _baseStatsRepository = Workflow.Get<PlayersBaseStatsRepository>();
        private PlayerNotesProvider _noteProv;
        /// <summary>
        /// Has a single permit, so concurrent UpdateAllPlayers calls queue at WaitAsync and run one
        /// after another instead of being dropped.
        /// </summary>
        private SemaphoreSlim _sema = new SemaphoreSlim(1, 1);

        #region Constants

        public static int MaxPlayersToShow = 200;

        #endregion

        #region Parameters

        /// <summary>
        /// True only while ClearPlayers runs. While it is set, the filter handlers and
        /// UpdateAllPlayers do not rebuild, and a build that finishes does not publish, so the
        /// reset cannot be replaced by stale rows.
        /// </summary>
        public bool _isProcessingStatiscsCleared = false;
        private ZenreVex.Common.Repository<PlayerAlias> _aliasesRepository = Workflow.Get<ZenreVex.Common.Repository<PlayerAlias>>();

        #endregion

        public PlayersListViewModel()
        {
            _playersRepository.PlayerUpdated += OnPlayerUpdated;
            Workflow.EventAggregator.GetEvent<PlayersrRepositoryReloaded>().Subscribe(OnRepositoryLoaded);
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandProcessed);
            Workflow.EventAggregator.GetEvent<TournamentSummaryAutoImported>().Subscribe(OnTournamentSummaryProcessed);
            Workflow.EventAggregator.GetEvent<StatisticsCleared>().Subscribe(OnStatisticsCleared);
            Workflow.EventAggregator.GetEvent<InitialAutoImportIterationCompleted>().Subscribe(OnBaseStatsUpdated);
            Workflow.EventAggregator.GetEvent<MultiEntityCreated<PlayerAlias>>().Subscribe(OnAliasAdded);
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<PlayerAlias>>().Subscribe(OnAliasChanged);
            Workflow.EventAggregator.GetEvent<MultiEntityDeleted<PlayerAlias>>().Subscribe(OnAliasRemoved);

            SearchBox = new SearchBoxViewModel(this);
            CashFilter = new PlayersCashFilterViewModel(ConfigPlayersList.I.PlayersCashFilter);
            CashFilter.FilterChanged += OnCashFilterChangedHandler;
            TournamentsFiter = new PlayersTournamentsFilterViewModel(ConfigPlayersList.I.PlayersTournamentsFilter);
            TournamentsFiter.FilterChanged += OnTournamentsFilterChangedHandler;
            RefreshCommand = new RelayCommand(RefreshExecute);
            // Assigned to the field rather than the property, because the IsExpanded setter would
            // save the config that this value was just read from.
            _isExpanded = ConfigPlayersList.I.IsExpanded;

            // The repository loads in the background from the start; a list made after it has
            // loaded reads it now, as OnRepositoryLoaded would have.
            if (_playersRepository.IsLoaded)
                OnRepositoryLoaded(null);
        }

        #region Public Properties

        private ObservableCollection<PlayerInListViewModel> _filteredPlayers;
        /// <summary>
        /// The setter raises no change notification. The UI sees new rows only through
        /// FilteredPlayersView, which UpdateAllPlayers replaces right after this is set.
        /// </summary>
        public ObservableCollection<PlayerInListViewModel> FilteredPlayers
        {
            get => _filteredPlayers;
            set => _filteredPlayers = value;
        }

        private ListCollectionView _filteredPlayersView;
        public ListCollectionView FilteredPlayersView
        {
            get => _filteredPlayersView;
            set
            {
                _filteredPlayersView = value;
                RaisePropertyChanged("FilteredPlayersView");
            }
        }

        private ObservableCollection<PlayerInListViewModel> _foundPlayers;
        public ObservableCollection<PlayerInListViewModel> FoundPlayers
        {
            get => _foundPlayers;
            set => _foundPlayers = value;
        }

        private ListCollectionView _foundPlayersView;
        public ListCollectionView FoundPlayersView
        {
            get => _foundPlayersView;
            set
            {
                _foundPlayersView = value;
                RaisePropertyChanged("FoundPlayersView");
            }
        }

        private SearchBoxViewModel _searchBox;
        public SearchBoxViewModel SearchBox
        {
            get => _searchBox;
            set
            {
                _searchBox = value;
                RaisePropertyChanged("SearchBox");
            }
        }

        private int _playersCount;
        /// <summary>
        /// Also sets HasPlayers, for example 0 gives false and 3 gives true. Builds assign the
        /// repository's player count here, not the number of rows that passed the filter.
        /// </summary>
        public int PlayersCount
        {
            get => _playersCount;
            set
            {
                _playersCount = value;
                HasPlayers = PlayersCount > 0;
                RaisePropertyChanged("PlayersCount");
            }
        }

        private bool _hasPlayers;
        public bool HasPlayers
        {
            get => _hasPlayers;
            set
            {
                _hasPlayers = value;
                RaisePropertyChanged("HasPlayers");
            }
        }

        private bool _isSearching;
        public bool IsSearching
        {
            get => _isSearching;
            set
            {
                _isSearching = value;
                RaisePropertyChanged("IsSearching");
            }
        }

        private bool _isUpdatingPlayers;
        public bool IsUpdatingPlayers
        {
            get => _isUpdatingPlayers;
            set
            {
                _isUpdatingPlayers = value;
                RaisePropertyChanged("IsUpdatingPlayers");
            }
        }

        private bool _isRefreshRequired;
        public bool IsRefreshRequired
        {
            get => _isRefreshRequired;
            set
            {
                _isRefreshRequired = value;
                RaisePropertyChanged("IsRefreshRequired");
            }
        }

        private PlayersCashFilterViewModel _cashFilter;
        public PlayersCashFilterViewModel CashFilter
        {
            get => _cashFilter;
            set
            {
                _cashFilter = value;
                RaisePropertyChanged("CashFilter");
            }
        }

        private PlayersTournamentsFilterViewModel _tournamentsFilter;
        public PlayersTournamentsFilterViewModel TournamentsFiter
        {
            get => _tournamentsFilter;
            set
            {
                _tournamentsFilter = value;
                RaisePropertyChanged("TournamentsFiter");
            }
        }

        private bool _isInCashMode;
        /// <summary>
        /// Switching mode also switches the sort column: true selects "HandsCash" and false selects
        /// "HandsTournaments".
        /// </summary>
        public bool IsInCashMode
        {
            get => _isInCashMode;
            set
            {
                _isInCashMode = value;
                RaisePropertyChanged("IsInCashMode");

                SortingColumnId = value ? "HandsCash" : "HandsTournaments";
            }
        }

        private string _sortingColumnId;
        /// <summary>
        /// Setting this does not raise the notification directly. It is sent through
        /// DispatcherHelper.InvokeIfNotSTA, because the mode, and so this column, can be set from
        /// event handlers.
        /// </summary>
        public string SortingColumnId
        {
            get => _sortingColumnId;
            set
            {
                _sortingColumnId = value;
                DispatcherHelper.InvokeIfNotSTA(NotifySortingColumnChanged, DispatcherPriority.Normal);
            }
        }

        private bool _isExpanded;
        /// <summary>
        /// The setting is saved only when the value actually changes, but the change notification
        /// is raised on every set.
        /// </summary>
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded != value)
                {
                    ConfigPlayersList.I.IsExpanded = value;
                    ConfigPlayersList.I.Save();
                }

                _isExpanded = value;

                RaisePropertyChanged("IsExpanded");
            }
        }

        private bool _toSortInUIThread;
        /// <summary>
        /// UpdateAllPlayers sets this to false before it replaces the view during a sorted build
        /// and back to true afterwards. Bindings therefore see a false-to-true change once the new
        /// view is in place.
        /// </summary>
        public bool ToSortInUIThread
        {
            get => _toSortInUIThread;
            set
            {
                _toSortInUIThread = value;
                RaisePropertyChanged("ToSortInUIThread");
            }
        }

        private ICommand _openPlayersPopupCommand;
        public ICommand OpenPlayersPopupCommand
        {
            get => _openPlayersPopupCommand;
            set => _openPlayersPopupCommand = value;
        }

        private ICommand _refreshCommand;
        public ICommand RefreshCommand
        {
            get => _refreshCommand;
            set => _refreshCommand = value;
        }

        /// <summary>
        /// A new command is created each time the property is read. Its CanExecute reads
        /// IsInCashMode, so only the button for the mode that is not active is enabled.
        /// </summary>
        public ICommand SwitchToCashModeCommand => new RelayCommand(CashModeExecute, CanSwithToCashMode);

        public RelayCommand<PlayerInListViewModel> OpenMainPopupCommand => new RelayCommand<PlayerInListViewModel>(OpenMainPopup);

        public ICommand SwitchToTrnyModeCommand => new RelayCommand(TournamentModeExecute, CanSwithTotTournamentMode);

        #endregion

        #region Commands

        /// <summary>
        /// Saves the chosen mode. When both filters are default, the rows are the same in either
        /// mode, so the rebuild is skipped and only SortingColumnId changes, through the
        /// IsInCashMode setter.
        /// </summary>
        private void TournamentModeExecute()
        {
            IsInCashMode = false;
            ConfigPlayersList.I.IsCashSelected = false;

            ConfigPlayersList.I.Save();

            if (ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault() && ConfigPlayersList.I.PlayersCashFilter.IsDefault())
                return;

            UpdateAllPlayers(ChooseFilteringFunction(), true);
        }

        /// <summary>
        /// Clears any search and rebuilds with the current mode's filter without sorting, then
        /// clears the refresh-required flag.
        /// </summary>
        public async void RefreshExecute()
        {
            IsSearching = false;

            SearchBox.SearchedText = null;
            UpdateAllPlayers(ChooseFilteringFunction(), false);

            IsRefreshRequired = false;
        }

        /// <summary>
        /// Returns null when the active mode's filter is default, and UpdateAllPlayers then keeps
        /// every row. For example, in cash mode with a default cash filter the result is null
        /// whatever the tournament filter is. The lambdas read ConfigPlayersList when they run, not
        /// when they are created.
        /// </summary>
        private Func<PlayerInListViewModel, bool> ChooseFilteringFunction()
        {
            return IsInCashMode
                ? (ConfigPlayersList.I.PlayersCashFilter.IsDefault()
                    ? null
                    : (Func<PlayerInListViewModel, bool>) (x => x.HitsFilter(ConfigPlayersList.I.PlayersCashFilter)))
                : (ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault()
                    ? null
                    : (Func<PlayerInListViewModel, bool>) (x => x.HitsFilter(ConfigPlayersList.I.PlayersTournamentsFilter)));
        }

        private void CashModeExecute()
        {
            IsInCashMode = true;
            ConfigPlayersList.I.IsCashSelected = true;
            ConfigPlayersList.I.Save();

            if (ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault() && ConfigPlayersList.I.PlayersCashFilter.IsDefault())
                return;

            UpdateAllPlayers(ChooseFilteringFunction(), true);
        }

        private bool CanSwithToCashMode()
        {
            return !IsInCashMode;
        }

        private bool CanSwithTotTournamentMode()
        {
            return IsInCashMode;
        }

        private void NotifySortingColumnChanged()
        {
            RaisePropertyChanged("SortingColumnId");
        }

        /// <summary>
        /// The filter is saved whatever the mode, but the list is rebuilt only in tournament mode.
        /// The rebuild is not sorted, because toSort keeps its default of false.
        /// </summary>
        void OnTournamentsFilterChanged(PlayersTournametnsFilter filter)
        {
            LogSessions.Main.EnterMethod("PlayerListViewModel.OnTournamentsFilterChanged");

            Func<PlayerInListViewModel, bool> filterFunc = null;
            if (!filter.IsDefault())
                filterFunc = x => x.HitsFilter(filter);

            ConfigPlayersList.I.PlayersTournamentsFilter = filter;
            ConfigPlayersList.I.Save();

            if (!IsInCashMode && !_isProcessingStatiscsCleared)
                UpdateAllPlayers(filterFunc);

            LogSessions.Main.LeaveMethod("PlayerListViewModel.OnTournamentsFilterChanged");
        }

        /// <summary>
        /// Works the same way as the tournament handler: it always saves the filter and rebuilds,
        /// unsorted, only in cash mode.
        /// </summary>
        void OnCashFilterChanged(PlayersCashFilter filter)
        {
            LogSessions.Main.EnterMethod("PlayerListViewModel.OnCashFilterChanged");

            ConfigPlayersList.I.PlayersCashFilter = filter;
            ConfigPlayersList.I.Save();

            if (IsInCashMode && !_isProcessingStatiscsCleared)
                UpdateAllPlayers(filter.IsDefault() ? null : (Func<PlayerInListViewModel, bool>)(x => x.HitsFilter(filter)));

            LogSessions.Main.LeaveMethod("PlayerListViewModel.OnCashFilterChanged");
        }

        /// <summary>
        /// Shared rebuild path. filterFunc set to null keeps every row. A call made while
        /// statistics are being cleared returns before taking the semaphore. After the wait, the
        /// call does nothing unless the players and base-stats repositories are both loaded;
        /// OnRepositoryLoaded and OnBaseStatsUpdated start the builds that follow loading.
        /// </summary>
        private async void UpdateAllPlayers(Func<PlayerInListViewModel, bool> filterFunc, bool toSort = false)
        {
            LogSessions.Main.EnterMethod("PlayerListViewModel.UpdateAllPlayers");
            LogSessions.Main.LogStackTrace("StackTrace", new StackTrace());

            if (_isProcessingStatiscsCleared)
            {
                LogSessions.Main.LeaveMethod("PlayerListViewModel.UpdateAllPlayers");
                return;
            }

            await _sema.WaitAsync();
            try
            {

            if (_playersRepository.IsLoaded && _baseStatsRepository.IsLoaded && !_isProcessingStatiscsCleared)
            {

                IsUpdatingPlayers = true;
                try
                {
                _cts = new CancellationTokenSource();

                // Rows are built and filtered on a background task. The await resumes on the
                // caller's synchronization context, so the properties below are set on the
                // dispatcher when the call came from there.
                var newFilteredPlayers = await Task.Factory.StartNew(() =>
                {
                    var players = new List<PlayerInListViewModel>();
                    foreach (var playerInList in GetAllPlayersInList())
                    {
                        if (_cts.IsCancellationRequested)
                            break;
                        if (filterFunc != null && filterFunc(playerInList) == false)
                            continue;
                        players.Add(playerInList);
                    }

                    if (toSort)
                    {
                        // Negating the count sorts in descending order: hand counts 5, 120 and 40
                        // come out as 120, 40, 5.
                        if (IsInCashMode)
                            players.SortBy(x => -x.HandsData.WinningsSummary.CashWinData.HandsCount);
                        else
                            players.SortBy(x => -x.HandsData.WinningsSummary.TournamentsWinData.HandsCount);
                    }
                    return players.ToObservableCollection();
                });

                // Both conditions are checked again because ClearPlayers may have run while the
                // background task was working.
                if (!_cts.IsCancellationRequested && !_isProcessingStatiscsCleared)
                {
                    FilteredPlayers = newFilteredPlayers;

                    if (toSort)
                        ToSortInUIThread = false;

                    // When the repository reports no players, an empty view is published even if
                    // some rows were built.
                    if (_playersRepository.GetPlayersCount() > 0)
                    {
                        LogSessions.Main.LogMessage("Setting FilteredPlayersView. Count = " + FilteredPlayers.Count);
                        FilteredPlayersView = new ListCollectionView(FilteredPlayers);
                    }
                    else
                    {
                        LogSessions.Main.LogMessage("Setting FilteredPlayerView. Count = 0, because _playersRepository.GetPlayersCount() == 0 and FilteredPlayers.Count = " + FilteredPlayers.Count);
                        FilteredPlayersView = new ListCollectionView(new List<PlayerInListViewModel>());
                    }

                    if (toSort)
                        ToSortInUIThread = true;

                    PlayersCount = _playersRepository.PlayersCount;
                }
                }
                finally
                {
                    // Resetting this in finally matters because the event handlers skip their
                    // rebuilds while it is true.
                    IsUpdatingPlayers = false;
                }
            }
            }
            finally
            {
                _sema.Release();
            }

            LogSessions.Main.LeaveMethod("PlayerListViewModel.UpdateAllPlayers");
        }

        /// <summary>
        /// Yields the alias rows first and then one row for every player in the repository,
        /// including players who also belong to an alias. The sequence is lazy, so the build loop
        /// pulls rows one at a time and a cancellation stops it partway. The aliases are copied
        /// with ToList before they are enumerated.
        /// </summary>
        private IEnumerable<PlayerInListViewModel> GetAllPlayersInList()
        {
            foreach (var alias in _aliasesRepository.ListObjects.ToList())
            {
                var aliasPlayer = ConvertAliasToPlayerInListViewModel(alias);
                if (aliasPlayer != null)
                    yield return aliasPlayer;
            }

            var handsData = _playersRepository.GetAllPlayers();
            using (var enumeratorHandsData = ConvertHandsDataToPlayerInListViewModel(handsData).GetEnumerator())
            {
                while (enumeratorHandsData.MoveNext())
                    yield return enumeratorHandsData.Current;
            }
        }

        /// <summary>
        /// Adds up the hands data and base stats of the alias's players that the repository holds,
        /// skipping the players it does not hold. Returns null when the total is zero or less, for
        /// example when none of the alias's players has data, so aliases with no hands add no row.
        /// </summary>
        private PlayerInListViewModel ConvertAliasToPlayerInListViewModel(PlayerAlias alias)
        {
            if (alias == null)
                throw new ArgumentNullException("alias");

            var handsStats = new PlayerHandsData
            {
                AliasId = alias.Id
            };

            var baseStats = new BaseStats();

            foreach (var player in alias.GetPlayers())
            {
                var handsStatsFromPlayer = _playersRepository.GetPlayer(player);
                if (handsStatsFromPlayer == null)
                    continue;
                handsStats.Add(handsStatsFromPlayer);
                baseStats.Add(_baseStatsRepository.Get(player.Nickname, player.Room));
            }

            if (handsStats.HandsCount <= 0) return null;

            return new PlayerInListViewModel(handsStats, baseStats);
        }

        /// <summary>
        /// Pairs each player's hands data with base stats looked up by nickname and room. The
        /// conversion is lazy and runs as the result is enumerated.
        /// </summary>
        private IEnumerable<PlayerInListViewModel> ConvertHandsDataToPlayerInListViewModel(
            IEnumerable<PlayerHandsData> handsData)
        {
            return handsData.Select(x => new PlayerInListViewModel(x, _baseStatsRepository.Get(x.Player.Nickname, x.Player.Room)));
        }

        public void OnSearchStarted()
        {
            IsSearching = true;
        }

        public void OnSearchCompleted()
        {
            IsSearching = false;
        }

        /// <summary>
        /// Finds aliases whose Name contains the text and players whose PlayerTitle contains it,
        /// with no limit on the count. Alias rows come first, null alias rows are dropped, and
        /// Union removes duplicate rows. IsUpdatingPlayers stays true for the whole search, so the
        /// hand, summary and alias handlers do not start rebuilds meanwhile.
        /// </summary>
        public async void OnSearchedTextChanged(string searchedText)
        {
            IsUpdatingPlayers = true;

            var foundPlayers = await Task.Factory.StartNew(
                () =>
                    SearchHelper.SearchByContain(searchedText, _aliasesRepository.ListObjects.ToList(), x => x.Name, int.MaxValue)
                        .Select(x => ConvertAliasToPlayerInListViewModel(x))
                        .NotNull()
                        .Union(ConvertHandsDataToPlayerInListViewModel(
                            SearchHelper.SearchByContain(searchedText, _playersRepository.GetAllPlayers(), x => x.PlayerTitle, int.MaxValue)))
                        .ToObservableCollection());

            FoundPlayers = foundPlayers;
            FoundPlayersView = new ListCollectionView(FoundPlayers);

            IsUpdatingPlayers = false;
        }

        /// <summary>
        /// Sets the flag first so that a running build does not publish and the filter resets below
        /// do not start builds. It then empties both lists and resets both filters before it clears
        /// the flag.
        /// </summary>
        private void ClearPlayers()
        {
            _isProcessingStatiscsCleared = true;

            _cts?.Cancel();

            FoundPlayers = null;
            FoundPlayersView = null;

            FilteredPlayers = null;
            FilteredPlayersView = null;
            IsSearching = false;
            PlayersCount = 0;
            CashFilter.ResetExecute();
            TournamentsFiter.ResetExecute();

            _isProcessingStatiscsCleared = false;
        }

        /// <summary>
        /// Returns without doing anything for an alias whose id is not valid. Loads the player's
        /// data on a background task and throws if there is none. The major game type is looked up
        /// with !IsInCashMode first and with IsInCashMode when that gives null.
        /// </summary>
        private async void OpenMainPopup(PlayerInListViewModel player)
        {
            LogSessions.UserActions.LogMessage("User opens main popup from players' list \"{0}\", {1}",
                player.PlayerAliasKey.SinglePlayer.Nickname, player.PlayerAliasKey.SinglePlayer.Room);

            if (player.PlayerAliasKey.IsAlias && !MultyEntityExtensions.IsValidEntityId<PlayerAlias>(player.PlayerAliasKey.AliasId))
                return;

            var player1 = await Task.Factory.StartNew(() => PsdCacheHelper.GetPsd(player.PlayerAliasKey));

            if (player1 == null)
                throw new InvalidOperationException("no data on the player");

            GameTypeOption majorGameType = player1.GetMajorGameType(!IsInCashMode);

            if (majorGameType == null)
                majorGameType = player1.GetMajorGameType(IsInCashMode);

            var majorGameCategory = majorGameType;

            var playerAliasKey = player.PlayerAliasKey;
            var context = new StatisticsViewContext()
            {
                IsOpenedFromPlayersList = true, 
                IsPreflopChartsRestricted = !(LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor)?.IsSymmetric ?? false)
            };

            StatisticsPopupService.ShowMainPopup(playerAliasKey, majorGameCategory, context, null, player1, false);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs on the dispatcher. A mode saved in the config wins; otherwise cash mode is chosen
        /// when the repository has more cash hands than tournament hands. It then does a full
        /// sorted build.
        /// </summary>
        private void OnRepositoryLoaded(object obj)
        {
            DispatcherHelper.Invoke(() =>
            {
                IsInCashMode = ConfigPlayersList.I.IsCashSelected.HasValue
                    ? ConfigPlayersList.I.IsCashSelected.Value
                    : _playersRepository.CashHandsMoreThanTournaments;
                UpdateAllPlayers(ChooseFilteringFunction(), true);
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// The count is not used. The event only triggers a sorted rebuild once the first
        /// auto-import pass has finished.
        /// </summary>
        private void OnBaseStatsUpdated(int count)
        {
            DispatcherHelper.Invoke(() => UpdateAllPlayers(ChooseFilteringFunction(), true), DispatcherPriority.Normal);
        }

        private void OnStatisticsCleared(object obj)
        {
            ClearPlayers();
        }

        /// <summary>
        /// Only marks the list as stale, on the dispatcher and only when it is not already marked;
        /// the user applies the change through RefreshCommand.
        /// </summary>
        private void OnPlayerUpdated(PlayerHandsData player)
        {
            if (!IsRefreshRequired)
                DispatcherHelper.Invoke(() => IsRefreshRequired = true, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Marshals the filter change onto the dispatcher before the change is saved and the list
        /// rebuilt.
        /// </summary>
        private void OnCashFilterChangedHandler(PlayersCashFilter filter)
        {
            DispatcherHelper.Invoke(() => OnCashFilterChanged(filter), DispatcherPriority.Normal);
        }

        private void OnTournamentsFilterChangedHandler(PlayersTournametnsFilter filter)
        {
            DispatcherHelper.Invoke(() => OnTournamentsFilterChanged(filter), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Acts only when the list shows no players and count is positive. Ties go to tournament
        /// mode: 100 cash hands and 100 tournament hands give false.
        /// </summary>
        private void OnPlayersAdded(int count)
        {
            if (PlayersCount != 0)
                return;

            if (IsUpdatingPlayers || count <= 0)
                return;

            IsInCashMode = _playersRepository.TourneyHandsCount < _playersRepository.CashHandsCount;
            UpdateAllPlayers(ChooseFilteringFunction(), true);
            IsRefreshRequired = false;
        }

        /// <summary>
        /// Rebuilds automatically only while the repository count shown is under 20 and no other
        /// update is running. It picks the mode with more hands in the same way as OnPlayersAdded.
        /// </summary>
        private void OnHandProcessed(Hand hand)
        {
            if (PlayersCount >= 20)
                return;

            if (IsUpdatingPlayers)
                return;

            IsInCashMode = _playersRepository.TourneyHandsCount < _playersRepository.CashHandsCount;
            UpdateAllPlayers(ChooseFilteringFunction(), true);
            IsRefreshRequired = false;
        }

        /// <summary>
        /// Same threshold and busy check as OnHandProcessed, but the current mode is kept.
        /// </summary>
        private void OnTournamentSummaryProcessed(TournamentSummaryParseData summary)
        {
            if (PlayersCount >= 20)
                return;

            if (IsUpdatingPlayers)
                return;

            UpdateAllPlayers(ChooseFilteringFunction(), true);
            IsRefreshRequired = false;
        }

        /// <summary>
        /// While a build or search is running, the list is only marked for refresh instead of being
        /// rebuilt again; otherwise it is rebuilt sorted at once. The two alias handlers below
        /// follow the same rule.
        /// </summary>
        private void OnAliasAdded(PlayerAlias alias)
        {
            if (IsUpdatingPlayers)
            {
                IsRefreshRequired = true;
                return;
            }

            UpdateAllPlayers(ChooseFilteringFunction(), true);
            IsRefreshRequired = false;
        }

        private void OnAliasChanged(PlayerAlias alias)
        {
            if (IsUpdatingPlayers)
            {
                IsRefreshRequired = true;
                return;
            }

            UpdateAllPlayers(ChooseFilteringFunction(), true);
            IsRefreshRequired = false;
        }

        private void OnAliasRemoved(PlayerAlias alias)
        {
            if (IsUpdatingPlayers)
            {
                IsRefreshRequired = true;
                return;
            }

            UpdateAllPlayers(ChooseFilteringFunction(), true);
            IsRefreshRequired = false;
        }

        #endregion
    }
}
