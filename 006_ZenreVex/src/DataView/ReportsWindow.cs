using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MaterialDalronexDesign;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Interaction logic for ReportsWindow.xaml
	/// </summary>
	public partial class ReportsWindow : MaterialWindow
	{
		public ReportsWindow()
		{
			InitializeComponent();
			DataContext = new ReportsWindowViewModel();
		}

		/// <summary>
		/// The first column is sorted by the report's own order of its row titles, each click turning
		/// the direction; a report without one sorts its titles by their own order.
		/// </summary>
		private void OnReportSorting(object sender, DataGridSortingEventArgs e)
		{
			var grid = (DataGrid)sender;
			ICustomSorter sorter = (grid.DataContext as HandsReportViewModel)?.Sorter ?? (grid.DataContext as TournamentsReportViewModel)?.Sorter;
			if (e.Column.SortMemberPath != "Title" || sorter == null)
				return;

			e.Handled = true;
			var direction = e.Column.SortDirection == System.ComponentModel.ListSortDirection.Ascending
				? System.ComponentModel.ListSortDirection.Descending
				: System.ComponentModel.ListSortDirection.Ascending;
			e.Column.SortDirection = direction;
			sorter.SortDirection = direction;
			((System.Windows.Data.ListCollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView(grid.ItemsSource)).CustomSort = sorter;
		}

		/// <summary>
		/// A double-clicked row shows its hands in tabs (all, biggest losses, biggest wins).
		/// </summary>
		private void OnReportRowDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			var grid = (DataGrid)sender;
			var report = (ReportViewModel)grid.DataContext;
			if (report.Psd == null)
				return;

			HandsTabsViewModel hands;
			if (grid.SelectedItem is WinningsReportRow row)
				hands = new HandsTabsViewModel(row.ReportHandDatas, new HandList.FirstHitePlayerProvider(report.Psd.Players), report.Psd, new BitPotPolicyByPotSize());
			else if (grid.SelectedItem is TournamentWinningsRow tournamentsRow)
				hands = new HandsTabsViewModel(tournamentsRow.GetReportHandDatas(report.Psd.ReportData, report.FilterState.ActiveFilter).ToList(),
					new HandList.FirstHitePlayerProvider(report.Psd.Players), report.Psd, new BigPotPolicyTournaments());
			else
				return;

			new HandsTabsWindow { DataContext = hands }.Show();
		}
	}
}
