/*
 * Base for report view models. It holds a report's type, its cash or tournament side, the player's
 * data, the date range dialog and the filter state, and it runs refreshes. A date range or filter
 * change is saved to ConfigReports keyed by Type and IsTourney, then triggers the abstract Update.
 * Subclasses implement Update, and UpdateAsync, GetFilteredHands and GetFilteredTournaments are
 * the protected helpers they can use. Runs are serialized by cancelling the previous
 * CancellationTokenSource before a new one starts, and only the newest run clears IsUpdating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using ZenreVex.DataModel;
using ZenreVex.DataView.Reports;
using System.Threading;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public abstract class ReportViewModel : ObservableObject, IReportFiltersStateChangedObserver
	{
		protected ReportViewModel()
		{
			// The filter state is given this object, whose OnReportFiltersStateChanged persists
			// filter changes and refreshes the report.
			FilterState = new ReportFilterStateViewModel(this);
			DateRangeDialog = new ReportDateRangeViewModel();
			DateRangeDialog.DateRangeChanged += DateRangeDialog_DateRangeChanged;
		}

		/// <summary>
		/// Called after each date range or filter change that needs new data, with IsUpdated
		/// already set to false.
		/// </summary>
		public abstract void Update();

		#region	properties 
		public ReportTypes Type
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _type;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _type = value;
		}
		private ReportTypes _type;

		public ReportDateRangeViewModel DateRangeDialog
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _dateRangeDialog;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _dateRangeDialog = value;
		}
		private ReportDateRangeViewModel _dateRangeDialog;

		public bool IsUpdatingCanceled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _isUpdatingCanceled;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _isUpdatingCanceled = value;
		}
		private bool _isUpdatingCanceled = false;

		/// <summary>
		/// Source of the newest run. UpdateAsync replaces it and later compares against it to know
		/// whether its own run is still the current one.
		/// </summary>
		public CancellationTokenSource CancellationTokenSource;

		public bool IsTourney
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _isTourney;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _isTourney = value;
		}
		private bool _isTourney;

		public PlayerStatisticsData Psd
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _psd;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _psd = value;
		}
		private PlayerStatisticsData _psd;

		public string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _name;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _name = value;
		}
		private string _name;

		public bool IsUpdating
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _isUpdating;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isUpdating = value;
				RaisePropertyChanged(nameof(IsUpdating));
			}
		}
		private bool _isUpdating;

		/// <summary>
		/// True only after a build finished without being cancelled. Setting it to false marks the
		/// shown data as stale.
		/// </summary>
		public bool IsUpdated
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _isUpdated;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isUpdated = value;
				RaisePropertyChanged(nameof(IsUpdated));
			}
		}
		private bool _isUpdated;

		public ReportFilterStateViewModel FilterState
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _filterState;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _filterState = value;
		}
		private ReportFilterStateViewModel _filterState;
		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DateRangeDialog_DateRangeChanged(ReportDateRange t)
		{
			// The range is saved per report type and side before the refresh, so it is kept even
			// if the update later fails.
			ConfigReports.I.SetDateRange(Type, t, IsTourney);
			ConfigReports.I.Save();

			// A run that has not finished yet is cancelled before Update starts another one.
			if (!IsUpdated)
				CancelUpdating();

			IsUpdated = false;

			Update();
		}

		/// <summary>
		/// Once Type and IsTourney are set: the report starts from its saved date range (all time,
		/// ending now, when none is saved) and its saved filters.
		/// </summary>
		protected void LoadSettings()
		{
			ReportDateRange dateRange = ConfigReports.I.GetDateRange(Type, IsTourney);
			// default(DateTime) means no end was saved, so the range is made to end at the current
			// time.
			if (dateRange.DateEnds == default(DateTime))
				dateRange.DateEnds = DateTime.Now;
			// LastAppliedDateRange is the range that GetFilteredHands and GetFilteredTournaments
			// read.
			DateRangeDialog.LastAppliedDateRange = dateRange;
			DateRangeDialog.SetModel(dateRange);
			FilterState.Load(ReportFiltersState.Load(ConfigReports.I.GetLastFiltersInfo(Type, IsTourney)));
		}

		/// <summary>
		/// Cancels the update still running and runs build on a worker thread; the report is updated
		/// when build ends uncancelled. An error is logged and leaves the report not updated.
		/// </summary>
		protected async Task UpdateAsync(Action<CancellationToken> build)
		{
			CancelUpdating();
			// The new source is stored both in the field and in a local, so the finally block can
			// tell whether a later call has replaced it.
			var cancellationTokenSource = CancellationTokenSource = new CancellationTokenSource();
			IsUpdating = true;
			try
			{
				// If the token is cancelled before the task starts, awaiting throws an
				// OperationCanceledException-derived exception, which the first catch absorbs.
				await Task.Run(() => build(cancellationTokenSource.Token), cancellationTokenSource.Token);
				// A build can return normally after being cancelled, so the flag is checked again
				// to keep a cancelled run from marking the report updated.
				IsUpdated = !cancellationTokenSource.IsCancellationRequested;
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception ex)
			{
				LogSessions.Main.LogException($"in {GetType().Name}.Update", ex);
			}
			finally
			{
				// An older run that ends after a newer one has started must not clear the
				// IsUpdating flag the newer run set.
				if (CancellationTokenSource == cancellationTokenSource)
					IsUpdating = false;
			}
		}

		/// <summary>
		/// The player's hands on the report's side (cash or tournaments), in date order, that pass
		/// the report's filter and were played in its date range.
		/// </summary>
		protected List<ReportHandData> GetFilteredHands(CancellationToken token)
		{
			// Psd is read once, so the whole call works on one object even if the property is
			// replaced meanwhile.
			PlayerStatisticsData psd = Psd;
			if (psd?.ReportData == null)
				return new List<ReportHandData>();

			List<ReportHandData> hands;
			// The list is copied under a lock on psd, and the loop below then runs on that copy
			// outside the lock.
			lock (psd)
			{
				hands = (IsTourney ? psd.ReportData.TourneysDatas : psd.ReportData.CashDatas)?.ToList() ?? new List<ReportHandData>();
			}

			ReportDateRange dateRange = DateRangeDialog.LastAppliedDateRange;
			// Every hand goes through the filter, so the session length it counts runs over all of them.
			var filter = new ReportFilterHelper(FilterState.ActiveFilter ?? new ReportFilter(), IsTourney, psd);
			var result = new List<ReportHandData>();
			foreach (ReportHandData hand in hands)
			{
				token.ThrowIfCancellationRequested();
				// The filter is called first, so it sees every hand. A null range lets hands from
				// any date through.
				if (filter.ProcessReportHandData(hand) && (dateRange == null || dateRange.Hits(hand.Date)))
					result.Add(hand);
			}

			return result;
		}

		/// <summary>
		/// The player's tournaments started in the report's date range whose tournament and rebuys
		/// pass the report's filter, oldest first; a tournament missing from the repository is left
		/// out.
		/// </summary>
		protected List<LastTournamentsReportRow> GetFilteredTournaments(CancellationToken token)
		{
			PlayerStatisticsData psd = Psd;
			var result = new List<LastTournamentsReportRow>();
			if (psd?.TournamentSummaries?.Summaries == null)
				return result;

			List<PlayerTournamentSummary> summaries;
			lock (psd)
			{
				// A sorted copy is taken under the same lock on psd that GetFilteredHands uses.
				summaries = psd.TournamentSummaries.GetAllSummariesSorted();
			}

			ReportDateRange dateRange = DateRangeDialog.LastAppliedDateRange;
			ReportFilter filter = FilterState.ActiveFilter ?? new ReportFilter();
			var tournamentInfos = Workflow.Get<TournamentInfoRepository>();
			// The main currency is read once, so every row in this result uses the same currency.
			Currencies currency = ConfigCurrencies.I.MainCurrency;
			foreach (PlayerTournamentSummary summary in summaries)
			{
				token.ThrowIfCancellationRequested();
				TournamentInfo info = tournamentInfos.Get(summary.TournamentId);
				// A row is kept only if its tournament info exists, its start date falls in the
				// range, the info passes the tournament filter, and its rebuy count lies in
				// RebuysRange.
				if (info != null && (dateRange == null || dateRange.Hits(summary.DateStart)) &&
				    filter.TournamentInfoFilter.Hits(info) && filter.RebuysRange.Contains(summary.RebuysCount))
					result.Add(new LastTournamentsReportRow(summary, info, currency));
			}

			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CancelUpdating()
		{
			// Does nothing if no run has been started yet.
			CancellationTokenSource?.Cancel();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return Type.ToString();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnReportFiltersStateChanged(ReportFiltersStateInfo state, bool requiresDataUpdate = true)
		{
			ConfigReports.I.SetLastFiltersInfo(Type, IsTourney, state);
			ConfigReports.I.Save();
			// The filter state is saved even when no data update is needed; in that case the
			// method stops here without a refresh.
			if (!requiresDataUpdate)
			{
				return;
			}
			if (!IsUpdated) CancelUpdating();
			IsUpdated = false;

			Update();
		}
	}
}
