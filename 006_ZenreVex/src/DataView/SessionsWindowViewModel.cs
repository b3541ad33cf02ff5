/*
 * Backs a window that lists cash or tournament sessions for one chosen player or alias within a
 * date range. It restores the saved date range, mode and selection from ConfigSessions, and saves
 * each new choice there. A player or alias choice fetches statistics data into both session lists,
 * but only the list shown now is loaded. The other list is loaded when the mode switches to it. A
 * version counter makes a slow, older player load give way to a newer one.
 */
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using JalriVo;
using ZenreVex.Poker;
using Common;
using System;
using System.Linq;

namespace ZenreVex.DataView
{
    public class SessionsWindowViewModel : ObservableObject, IPlayerDialogObserver, IDisposable
    {
        private PlayersRepository _players;

        public SessionsWindowViewModel()
        {
            // Both list view models are handed the same range object, so they filter on identical
            // dates.
            _players = Workflow.Get<PlayersRepository>();
            PlayerDialog = new PlayerDialogViewModel(this);
            NavigationMenu = new NavigationMenuViewModel("Sessions");
            CashSessions = new CashSessionsViewModel();
            TournamentSessions = new TournamentSessionsViewModel();
            DateRange = new ReportDateRangeViewModel();
            // As ConfigReports.GetDateRange does, a range never saved falls back to all time (ending now,
            // as GetModel gives it, so SetModel can show it).
            DateRange.LastAppliedDateRange = ConfigSessions.I.DateRange ?? new ReportDateRange { AllTime = true, DateEnds = DateTime.Now };
            DateRange.SetModel(DateRange.LastAppliedDateRange);
            CashSessions.ReportDateRange = DateRange.LastAppliedDateRange;
            TournamentSessions.ReportDateRange = DateRange.LastAppliedDateRange;
            DateRange.DateRangeChanged += OnDateRangeSelected;
            // The field starts false, so restoring true here already runs OnTourneysModeSwitched,
            // before any player data is set.
            IsTourneysMode = ConfigSessions.I.IsTourniesSessionsSelected;
            // The window opens on the player or alias last chosen in it, when there is one.
            PlayerDialog.SelectLast(ConfigSessions.I.LastSelectedAliasId, ConfigSessions.I.LastSelectedPlayer);
            // Without a restored selection nothing loads until OnPlayerSelected or
            // OnPlayerAliasSelected runs.
            if (PlayerDialog.SelectedPlayersProvider != null)
                LoadPlayerAliases(PlayerDialog.SelectedPlayersProvider);
        }

        private ReportDateRangeViewModel _dateRange;
        public ReportDateRangeViewModel DateRange
        {
            get => _dateRange;
            set
            {
                _dateRange = value;
                RaisePropertyChanged(nameof(DateRange));
            }
        }

        private CashSessionsViewModel _cashSessions;
        public CashSessionsViewModel CashSessions
        {
            get => _cashSessions;
            set
            {
                _cashSessions = value;
                RaisePropertyChanged(nameof(CashSessions));
            }
        }

        private TournamentSessionsViewModel _tournamentSessions;
        public TournamentSessionsViewModel TournamentSessions
        {
            get => _tournamentSessions;
            set
            {
                _tournamentSessions = value;
                RaisePropertyChanged(nameof(TournamentSessions));
            }
        }

        private PlayerDialogViewModel _playerDialog;
        public PlayerDialogViewModel PlayerDialog
        {
            get => _playerDialog;
            set
            {
                _playerDialog = value;
                RaisePropertyChanged(nameof(PlayerDialog));
            }
        }

        private NavigationMenuViewModel _navigationMenu;
        public NavigationMenuViewModel NavigationMenu
        {
            get => _navigationMenu;
            set
            {
                _navigationMenu = value;
                RaisePropertyChanged(nameof(NavigationMenu));
            }
        }

        private bool _isLoading = false;
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                RaisePropertyChanged(nameof(IsLoading));
            }
        }

        private bool _isTourneysMode = false;
        public bool IsTourneysMode
        {
            get => _isTourneysMode;
            set
            {
                // Re-setting the same value neither raises the change nor reloads or saves the
                // config.
                if (_isTourneysMode == value)
                    return;

                _isTourneysMode = value;
                RaisePropertyChanged(nameof(IsTourneysMode));
                OnTourneysModeSwitched();
            }
        }

        /// <summary>
        /// Chooses, by IsTourneysMode, which list the window shows and which one each handler
        /// reloads.
        /// </summary>
        public ISessionsViewModel SelectedSessions
        {
            get
            {
                if (IsTourneysMode)
                    return TournamentSessions;

                return CashSessions;
            }
        }

        /// <summary>
        /// Raised once per LoadPlayerAliases call. Example: picking A takes version 1, then B takes
        /// 2 while A still awaits; A then compares 1 to 2, returns, and only B's data is applied.
        /// </summary>
        private int _playersLoadVersion;

        /// <summary>
        /// Callers do not await this, so control returns to them at the first await while the fetch
        /// runs.
        /// </summary>
        private async void LoadPlayerAliases(IPlayersProvider playersProvider)
        {
            int loadVersion = ++_playersLoadVersion;
            IsLoading = true;
            PlayerStatisticsData psd = await AliasHelper.GetPlayersPsdAsync(playersProvider.GetPlayers().ToList());
            // A newer selection has started meanwhile; its load owns the sessions and IsLoading.
            if (loadVersion != _playersLoadVersion)
                return;
            IsLoading = false;
            // On null data the lists keep their previous players and data, and only the spinner is
            // cleared.
            if (psd != null)
            {
                CashSessions.Psd = psd;
                // Both lists are marked stale so the hidden one reloads with this data when the
                // mode switches to it.
                CashSessions.IsLoaded = false;
                TournamentSessions.IsLoaded = false;
                TournamentSessions.Psd = psd;
                CashSessions.Players = playersProvider;
                TournamentSessions.Players = playersProvider;

                // A player with tournament data and no cash data is switched to tournaments, and
                // that switch is saved. The mode is never switched back to cash here.
                if (!psd.HasCashDatas() && psd.HasTourneyDatas())
                {
                    IsTourneysMode = true;
                }
                // Runs after the possible mode switch, so the load targets the list now shown.
                await SelectedSessions.Load();
            }
        }

        public void OnPlayerAliasSelected(PlayerAlias alias)
        {
            // Alias and player are saved as exclusive choices: storing one clears the other, so
            // SelectLast restores only the latest.
            ConfigSessions.I.LastSelectedPlayer = null;
            ConfigSessions.I.LastSelectedAliasId = alias.Id;
            ConfigSessions.I.Save();
            LoadPlayerAliases(alias);
        }

        public void OnPlayerSelected(NicknameRoom player)
        {
            ConfigSessions.I.LastSelectedPlayer = player;
            // Zero marks that no alias is chosen.
            ConfigSessions.I.LastSelectedAliasId = 0;
            ConfigSessions.I.Save();
            LoadPlayerAliases(player);
        }

        /// <summary>
        /// Handles DateRangeChanged. Both lists become stale under the new range, but only the
        /// shown one reloads now.
        /// </summary>
        private async void OnDateRangeSelected(ReportDateRange dateRange)
        {
            ConfigSessions.I.DateRange = dateRange;
            ConfigSessions.I.Save();
            CashSessions.IsLoaded = false;
            TournamentSessions.IsLoaded = false;
            CashSessions.ReportDateRange = dateRange;
            TournamentSessions.ReportDateRange = dateRange;
            await SelectedSessions.Load();
        }

        private async void OnTourneysModeSwitched()
        {
            // By now the flag has changed, so this is the newly shown list; it reloads only if a
            // player, alias or date change marked it stale.
            if (!SelectedSessions.IsLoaded)
            {
                await SelectedSessions.Load();
            }

            if (IsTourneysMode)
            {
                ConfigSessions.I.IsTourniesSessionsSelected = true;
            }
            else
            {
                ConfigSessions.I.IsTourniesSessionsSelected = false;
            }
            ConfigSessions.I.Save();
        }

        /// <summary>
        /// Only the two session lists are disposed here.
        /// </summary>
        public void Dispose()
        {
            CashSessions?.Dispose();
            TournamentSessions?.Dispose();
        }
    }
}
