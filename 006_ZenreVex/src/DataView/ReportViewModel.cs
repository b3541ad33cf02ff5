using System;
using Common;
using ZenreVex.DataModel;
using ZenreVex.DataView.Reports;
using System.Threading;
using System.Runtime.CompilerServices;
using ZenreVex.Config;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Base for report screens: saves date range and filters per report type and tourney flag,
	/// cancels an unfinished update, then reloads through Update.
	/// </summary>
	public abstract class ReportViewModel : ObservableObject, IReportFiltersStateChangedObserver
	{
		protected ReportViewModel()
		{
			FilterState = new ReportFilterStateViewModel(this);
			DateRangeDialog = new ReportDateRangeViewModel();
			DateRangeDialog.DateRangeChanged += DateRangeDialog_DateRangeChanged;
		}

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
		/// Replaced per update by the subclass; may be null before the first update, hence the
		/// null-conditional cancel.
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

		/// <summary>
		/// Settings are saved before reloading, so the chosen range persists even if the update is
		/// cancelled or fails.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DateRangeDialog_DateRangeChanged(ReportDateRange t)
		{
			ConfigReports.I.SetDateRange(Type, t, IsTourney);
			ConfigReports.I.Save();

			// Cancel only while an update is still running; once IsUpdated is true there is
			// nothing to stop.
			if (!IsUpdated)
				CancelUpdating();

			// Cleared before Update so a later change during this reload knows to cancel it.
			IsUpdated = false;

			Update();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CancelUpdating()
		{
			CancellationTokenSource?.Cancel();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return Type.ToString();
		}

		/// <summary>
		/// Filter state is always saved; when requiresDataUpdate is false only the setting is
		/// stored and no reload starts.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnReportFiltersStateChanged(ReportFiltersStateInfo state, bool requiresDataUpdate = true)
		{
			ConfigReports.I.SetLastFiltersInfo(Type, IsTourney, state);
			ConfigReports.I.Save();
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
