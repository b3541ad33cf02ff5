/*
 * Runs the reports window: it keeps a cash list and a tournament list of reports, remembers a
 * selection in each, and loads player statistics into every report when the player or alias
 * changes. Only the list on display sets SelectedReport. Changing SelectedReport cancels the old
 * report's unfinished update and starts the new one's, so only the visible report does its
 * computing right away. Each load fetches statistics asynchronously, marks every report stale,
 * gives it the new data and updates only the selected report. Auto-imported hands that involve a
 * selected player enable the refresh command. ConfigReports persists the shown list and the last
 * player or alias.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Properties;


namespace ZenreVex.DataView
{
	public class ReportsWindowViewModel : ObservableObject, IPlayerDialogObserver
	{
		#region Fields

		private TournamentInfoRepository tournamentInfoRepository = Workflow.Get<TournamentInfoRepository>();
		private PlayersRepository playersRepository;
		private bool isRefreshRequired;
		private ObservableCollection<ReportViewModel> cashReports;
		private ReportViewModel selectedCashReport;
		private ReportViewModel selectedTournamentReport;
		private ObservableCollection<ReportViewModel> tournamentReports;
		private bool isCashReportsSelected;
		private ReportViewModel selectedReport;
		private bool isLoading;
		/// <summary>
		/// Incremented by each load in OnSelectedPlayersChanged; a load whose captured value no
		/// longer matches discards its results.
		/// </summary>
		private int playersLoadVersion;

		#endregion

		#region Properties

		public PlayerDialogViewModel PlayerDialog { get; set; }


		/// <summary>
		/// Both lists together, so one loop hands statistics to cash and tournament reports alike.
		/// </summary>
		private IEnumerable<ReportViewModel> Reports => Enumerable.Union(CashReports, TournamentReports);

		public bool IsRefreshRequired
		{
			get
			{
				return isRefreshRequired;
			}
			set
			{
				isRefreshRequired = value;
				RaisePropertyChanged(nameof(IsRefreshRequired));
			}
		}

        public ObservableCollection<ReportViewModel> CashReports
        {
            get
            {
                return cashReports;
            }
            set
            {
                cashReports = value;
                RaisePropertyChanged(nameof(CashReports));
            }
        }

        public ReportViewModel SelectedCashReport
        {
            get
            {
                return selectedCashReport;
            }
            set
            {
                selectedCashReport = value;
	            // The hidden list's selection is only remembered here and is applied when
	            // IsCashReportsSelected switches to that list.
	            if (SelectedReport != value && IsCashReportsSelected)
		            SelectedReport = value;

                RaisePropertyChanged(nameof(SelectedCashReport));
            }
        }

        public ReportViewModel SelectedTournamentReport
        {
            get
            {
                return selectedTournamentReport;
            }
            set
            {
                selectedTournamentReport = value;
	            if (SelectedReport != value && !IsCashReportsSelected)
		            SelectedReport = value;

	            RaisePropertyChanged(nameof(SelectedTournamentReport));
            }
        }

        public ObservableCollection<ReportViewModel> TournamentReports
        {
            get
            {
                return tournamentReports;
            }
            set
            {
                tournamentReports = value;
                RaisePropertyChanged(nameof(TournamentReports));
            }
        }

        public bool IsCashReportsSelected
        {
            get
            {
                return isCashReportsSelected;
            }
            set
            {
	            // Returning early on an unchanged value avoids reselecting a report and re-saving
	            // config.
	            if (isCashReportsSelected == value)
		            return;

                isCashReportsSelected = value;
	            RaisePropertyChanged(nameof(IsCashReportsSelected));

                // Switching lists restores that list's remembered report, which through
                // SelectedReport cancels or starts updates.
                SelectedReport = value ? SelectedCashReport : SelectedTournamentReport;

	            // Saving only on a difference means that restoring the value from config in the
	            // constructor writes nothing.
	            if (ConfigReports.I.IsCashReportsSelected != value)
	            {
					ConfigReports.I.IsCashReportsSelected = value;
					ConfigReports.I.Save();
				}
			}
        }

		public ReportViewModel SelectedReport
		{
			get
			{
				return selectedReport;
			}
			set
			{
				// Reassigning the same report does not restart its update.
				if (selectedReport != value)
					OnSelectedReportChanged(selectedReport, value);

				selectedReport = value;
				RaisePropertyChanged(nameof(SelectedReport));
			}
		}

		/// <summary>
		/// A new menu object is built on every read.
		/// </summary>
		public NavigationMenuViewModel NavigationMenu => new NavigationMenuViewModel(Properties.Common.Reports);


	    public bool IsLoading
	    {
	        get
	        {
	            return isLoading;
	        }
	        set
	        {
	            isLoading = value;
	            RaisePropertyChanged(nameof(IsLoading));
	        }
	    }

        public PlayerReportData PlayerReportData { get; set; }
        public ICommand RefreshCommand { get; set; }

        #endregion


        #region Public Methods

		public ReportsWindowViewModel()
		{
			playersRepository = Workflow.Get<PlayersRepository>();
			PlayerDialog = new PlayerDialogViewModel(this);
			CashReports = new ObservableCollection<ReportViewModel>
			{
				new PositionsReportViewModel(false), new PositionsFullRingReportViewModel(), new MultiTableReportViewModel(), new RoomsReportViewModel(),
				new ResultsReportViewModel(), new FishCountReportViewModel(), new StackSizesReportViewModel(false), new BbAmountReportViewModel(),
				new GraphsReportViewModel(false)
			};
			TournamentReports = new ObservableCollection<ReportViewModel>
			{
				new TournamentsResultsReportViewModel(), new BuyInsReportViewModel(), new RoomsTournamentsReportViewModel(), new PositionsReportViewModel(true),
				new StackSizesReportViewModel(true), new LastTournamentsReportViewModel(), new GraphsReportViewModel(true)
			};
			// The command is enabled only while IsRefreshRequired is set.
			RefreshCommand = new RelayCommand<object>(OnRefreshed, _ => IsRefreshRequiredPredicate());
			// Both list selections are still null here, so SelectedReport becomes null; the next
			// two assignments then give the shown list's first report.
			IsCashReportsSelected = ConfigReports.I.IsCashReportsSelected;
			// Each list shows its first report; the one of the list shown becomes SelectedReport.
			SelectedCashReport = CashReports.First();
			SelectedTournamentReport = TournamentReports.First();
			// The window opens on the player or alias last chosen in it, when there is one.
			PlayerDialog.SelectLast(ConfigReports.I.LastSelectedAliasId, ConfigReports.I.LastSelectedPlayer);
			// Loads statistics for the player or alias restored just above.
			UpdateReports();
			Workflow.EventAggregator.GetEvent<Import.HandAutoImported>().Subscribe(OnHandRecieved);
		}


        bool IsRefreshRequiredPredicate()
        {
            return IsRefreshRequired;
        }

        void OnRefreshed(object _)
		{
			DispatcherHelper.InvokeIfNotSTA(UpdateReports);
		}

		void UpdateReports()
		{
		    // Cleared first, so the refresh command stays disabled until another matching hand
		    // arrives.
		    IsRefreshRequired = false;

            // With no provider selected nothing loads, and the reports keep their current data.
            if (PlayerDialog.SelectedPlayersProvider != null)
                OnSelectedPlayersChanged(PlayerDialog.SelectedPlayersProvider.GetPlayers());
		}


		void OnSelectedReportChanged(ReportViewModel oldOne, ReportViewModel newOne)
		{
			// A report that has finished updating keeps its results; only an unfinished one is
			// cancelled, or updated when it is selected.
			if (oldOne != null && !oldOne.IsUpdated)
				oldOne.CancelUpdating();

			if (newOne != null && !newOne.IsUpdated)
				newOne.Update();
		}

		/// <summary>
		/// Called by the player dialog and by UpdateReports; it returns to them at its first await,
		/// so they do not wait for the reports.
		/// </summary>
		public async void OnSelectedPlayersChanged(IEnumerable<NicknameRoom> players)
		{
		    // Example: player A starts version 1, then alias B starts version 2 before A's data
		    // arrives; A's load sees 2 ≠ 1 and returns, leaving IsLoading true until B's load
		    // clears it.
		    int loadVersion = ++playersLoadVersion;
		    IsLoading = true;

		    // The statistics load waits until tournament info has finished loading.
		    if (tournamentInfoRepository.IsLoading)
		        await tournamentInfoRepository.WaitUntilLoadedAsync();


		    PlayerStatisticsData psd = await AliasHelper.GetPlayersPsdAsync(players.ToList());

		    // A newer selection has started meanwhile; its load owns the reports and IsLoading.
		    if (loadVersion != playersLoadVersion)
		        return;

		    // Data with tournaments but no cash switches to the tournament list; the reverse case
		    // does not switch.
		    if (psd != null && !psd.HasCashDatas() && psd.HasTourneyDatas())
		        IsCashReportsSelected = false;

            foreach (ReportViewModel report in Reports)
		    {
		        // Hidden reports stay stale with the new data until they are selected, when
		        // OnSelectedReportChanged updates them.
		        report.IsUpdated = false;
                report.Psd = psd;
		    }

            IsLoading = false;

            SelectedReport?.Update();
		}

		public void OnPlayerAliasSelected(PlayerAlias alias)
		{
            // Alias and single player exclude each other in config, so choosing one clears the
            // other.
            ConfigReports.I.LastSelectedAliasId = alias.Id;
		    ConfigReports.I.LastSelectedPlayer = null;
            ConfigReports.I.Save();

            OnSelectedPlayersChanged(alias.GetPlayers());
		}

		public void OnPlayerSelected(NicknameRoom player)
		{
		    ConfigReports.I.LastSelectedPlayer = player;
		    ConfigReports.I.LastSelectedAliasId = 0;
            ConfigReports.I.Save();


            OnSelectedPlayersChanged(player.GetPlayers());
		}

		void OnHandRecieved(Hand hand)
		{
			// The hand must be from the same room as a selected player and contain that nickname;
			// reports reload only when the refresh command runs.
			if (PlayerDialog.GetPlayers().Any(x => x.Room == hand.Room && hand.FindPlayer(x.Nickname) != null))
				IsRefreshRequired = true;
		}

		#endregion
	}
}
