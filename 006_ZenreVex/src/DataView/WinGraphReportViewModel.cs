/*
 * Builds win graph tabs for a player's cash hands, split by how old each hand is. Each tab is
 * driven by a view model that turns its hands into a graph and a summary. CashGraphsByPeriods
 * copies the hands into four period lists while holding the report's lock. It then adds one tab
 * per non-empty list, wrapping a LoadingControl that gets the view model through IRequireLoad. A
 * view model reads the saved cash or tourney options. On any option change it saves them, then
 * either raises ReloadRequested or reloads itself.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Properties;
using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
	public class WinGraphReportViewModel : ObservableObject, IRequireLoad
	{
		private readonly List<ReportHandData> graphPointDatas;

		private readonly bool isTourneysGraph;

		private object summaryDetails;

		/// <summary>
		/// Starts true, so a loading state shows before the first Load has produced a graph.
		/// </summary>
		private bool isLoading = true;

		private bool isSummaryVisible = true;

		private WinGraphOptionsViewModel winGraphOptions;

		private WinGraphViewModel graph;

		public object SummaryDetails
		{
			get
			{
				return summaryDetails;
			}
			set
			{
				summaryDetails = value;
				RaisePropertyChanged("SummaryDetails");
			}
		}

		public bool IsLoading
		{
			get
			{
				return isLoading;
			}
			set
			{
				isLoading = value;
				RaisePropertyChanged("IsLoading");
			}
		}

		public bool IsSummaryVisible
		{
			get
			{
				return isSummaryVisible;
			}
			set
			{
				isSummaryVisible = value;
			}
		}

		public WinGraphOptionsViewModel WinGraphOptions
		{
			get
			{
				return winGraphOptions;
			}
			set
			{
				winGraphOptions = value;
			}
		}

		public WinGraphViewModel Graph
		{
			get
			{
				return graph;
			}
			set
			{
				graph = value;
				RaisePropertyChanged("Graph");
			}
		}

		public event Action ReloadRequested;

		/// <summary>
		/// Options come from the shared config entry chosen by isTourneysGraph, so every view model
		/// of the same kind starts from the same saved options.
		/// </summary>
		public WinGraphReportViewModel(List<ReportHandData> graphPointDatas, bool isTourneysGraph)
		{
			if (graphPointDatas == null)
			{
				throw new ArgumentNullException("graphPointDatas");
			}
			this.graphPointDatas = graphPointDatas;
			this.isTourneysGraph = isTourneysGraph;
			WinGraphOptions = new WinGraphOptionsViewModel(ConfigWinGraphOptions.I.GetOptions(isTourneysGraph), isTourneysGraph, true, null);
			// Every property change on the options, whatever its name, leads to a save and a
			// reload.
			WinGraphOptions.PropertyChanged += OnWinGraphOptionsPropertyChanged;
		}

		/// <summary>
		/// A change that would leave no graph shown is neither saved nor drawn, and the current
		/// graph stays.
		/// </summary>
		private async void OnWinGraphOptionsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			WinGraphOptions winGraphOptions = WinGraphOptions.GetModel();
			if (!winGraphOptions.IsAnyGraphShown())
			{
				return;
			}
			ConfigWinGraphOptions.I.SetOptions(winGraphOptions, isTourneysGraph).Save();
			// Copying the delegate first keeps a handler that detaches between the null check and
			// the call from causing a NullReferenceException.
			Action reloadRequested = ReloadRequested;
			if (reloadRequested != null)
			{
				reloadRequested();
			}
			else
			{
				// With no ReloadRequested subscriber, the view model redraws itself on a
				// background task.
				await LoadAsync();
			}
		}

		/// <summary>
		/// The horizontal range runs from 0 to the hand count. Amount ranges are used as given for
		/// big blinds and chips; for any other unit they go through Divide(100.0).
		/// </summary>
		public static WinGraphViewModel GetGraph(WinGraphOptions winGraphOptions, List<ReportHandData> graphPointDatas, out WinGraphSummary summary)
		{
			WinGraphViewData winGraphViewData = WinGraphHelper.GetWinGraphViewData(graphPointDatas, winGraphOptions, out summary, 1000);
			return new WinGraphViewModel(winGraphViewData.WinGraphPoints, winGraphViewData.VerticalGridLines, winGraphViewData.HorizontalGridLines, ZenreVex.Properties.Common.Hand, AmountUnitsExtenstions.ToAbbreviation(winGraphOptions.AmountUnits), new ZenreVex.Common.Range(0.0, winGraphViewData.HandsCount), (winGraphOptions.AmountUnits == AmountUnits.BigBlind || winGraphOptions.AmountUnits == AmountUnits.Chip) ? winGraphViewData.AmountRange : winGraphViewData.AmountRange.Divide(100.0), winGraphOptions);
		}

		public async Task LoadAsync()
		{
			// Load runs on a thread-pool thread, so its property setters raise PropertyChanged off
			// the UI thread.
			await Task.Factory.StartNew(Load);
		}

		public void Load()
		{
			// Graph and SummaryDetails are set before IsLoading turns false, so a listener seeing
			// false already finds both.
			IsLoading = true;
			WinGraphSummary summary;
			WinGraphViewModel graph = GetGraph(WinGraphOptions.GetModel(), graphPointDatas, out summary);
			Graph = graph;
			SummaryDetails = summary;
			IsLoading = false;
		}

		/// <summary>
		/// Unlike LoadAsync, this runs Load on the caller's thread.
		/// </summary>
		public void Reload()
		{
			Load();
		}
	}
	public class CashGraphsByPeriods : MaterialTabControl
	{
		/// <summary>
		/// The resource lookup waits until CreateTabs reads Value. FindResource throws if no
		/// ManualPopupStyle resource can be found.
		/// </summary>
		private readonly Lazy<System.Windows.Style> ManualPopupStyle;

		private List<ReportHandData> sixMonthsDatas;

		private List<ReportHandData> threeMonthsDatas;

		private List<ReportHandData> lastMonthDatas;

		private List<ReportHandData> allTimeDatas;

		/// <summary>
		/// One win graph tab per period of the cash hands; a period without hands gets no tab.
		/// </summary>
		public CashGraphsByPeriods(PlayerReportData reportData)
		{
			ManualPopupStyle = new Lazy<System.Windows.Style>(() => (System.Windows.Style)System.Windows.Application.Current.FindResource("ManualPopupStyle"));
			sixMonthsDatas = new List<ReportHandData>();
			threeMonthsDatas = new List<ReportHandData>();
			lastMonthDatas = new List<ReportHandData>();
			allTimeDatas = new List<ReportHandData>();
			FillPeriodDatas(reportData);
			CreateTabs();
		}

		private void FillPeriodDatas(PlayerReportData reportData)
		{
			object lockObject = reportData.LockObject;
			bool lockTaken = false;
			try
			{
				// This is the lock-statement pattern: the monitor is released only if Enter
				// actually took it.
				System.Threading.Monitor.Enter(lockObject, ref lockTaken);
				foreach (ReportHandData cashData in reportData.CashDatas)
				{
					// Age is measured against the local clock. For example, a hand 100 days old
					// goes into all time and six months, but not three months (92 days) or last
					// month (31 days). A hand 20 days old goes into all four lists, which then
					// share the same hand objects.
					TimeSpan age = DateTime.Now - cashData.Date;
					double totalDays = age.TotalDays;
					allTimeDatas.Add(cashData);
					if (totalDays < 182.0)
					{
						sixMonthsDatas.Add(cashData);
						// Nesting is safe because any age under 92 days is also under 182.
						if (totalDays < 92.0)
						{
							threeMonthsDatas.Add(cashData);
						}
					}
					if (totalDays < 31.0)
					{
						lastMonthDatas.Add(cashData);
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(lockObject);
				}
			}
		}

		private void CreateTabs()
		{
			base.Background = "#2c2c2c".ToBrush();
			Style = ManualPopupStyle.Value;
			MinWidth = 800.0;
			MinHeight = 600.0;
			// Tabs appear in the order all time, six months, three months, last month. Every view
			// model is a cash one with no ReloadRequested subscriber. Changing options in one tab
			// therefore saves the shared cash options but redraws only that tab.
			if (allTimeDatas.Count > 0)
			{
				WinGraphReportViewModel allTimeGraph = new WinGraphReportViewModel(allTimeDatas, false);
				base.Items.Add(new System.Windows.Controls.TabItem
				{
					Header = ZenreVex.Properties.Common.AllTime,
					Content = new ZenreVex.Common.LoadingControl
					{
						Content = new System.Windows.Controls.ContentControl
						{
							Content = allTimeGraph
						},
						IRequireLoad = allTimeGraph
					}.WithMargin(20.0, 20.0, 20.0, 20.0)
				});
			}
			if (sixMonthsDatas.Count > 0)
			{
				WinGraphReportViewModel sixMonthsGraph = new WinGraphReportViewModel(sixMonthsDatas, false);
				base.Items.Add(new System.Windows.Controls.TabItem
				{
					Header = ZenreVex.Properties.Common.SixMonths,
					Content = new ZenreVex.Common.LoadingControl
					{
						Content = new System.Windows.Controls.ContentControl
						{
							Content = sixMonthsGraph
						},
						IRequireLoad = sixMonthsGraph
					}.WithMargin(20.0, 20.0, 20.0, 20.0)
				});
			}
			if (threeMonthsDatas.Count > 0)
			{
				WinGraphReportViewModel threeMonthsGraph = new WinGraphReportViewModel(threeMonthsDatas, false);
				base.Items.Add(new System.Windows.Controls.TabItem
				{
					Header = ZenreVex.Properties.Common.ThreeMonths,
					Content = new ZenreVex.Common.LoadingControl
					{
						Content = new System.Windows.Controls.ContentControl
						{
							Content = threeMonthsGraph
						},
						IRequireLoad = threeMonthsGraph
					}.WithMargin(20.0, 20.0, 20.0, 20.0)
				});
			}
			if (lastMonthDatas.Count > 0)
			{
				WinGraphReportViewModel lastMonthGraph = new WinGraphReportViewModel(lastMonthDatas, false);
				base.Items.Add(new System.Windows.Controls.TabItem
				{
					Header = ZenreVex.Properties.Common.LastMonth,
					Content = new ZenreVex.Common.LoadingControl
					{
						Content = new System.Windows.Controls.ContentControl
						{
							Content = lastMonthGraph
						},
						IRequireLoad = lastMonthGraph
					}.WithMargin(20.0, 20.0, 20.0, 20.0)
				});
			}
		}
	}
}
