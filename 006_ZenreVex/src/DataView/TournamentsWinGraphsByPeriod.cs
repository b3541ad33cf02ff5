/*
 * A tab control that shows tournament win graphs for four periods: all time, six months, three
 * months and the last month. The constructor first sorts the tournament summaries and the report's
 * tournament hand data into per-period lists. It then builds one tab for each non-empty summary
 * list, each tab with its own view model wrapped in a LoadingControl. Only the summary lists
 * decide whether a tab appears; the matching hand list is passed along even when empty. Ages are
 * measured against DateTime.Now during construction, so the split stays fixed afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
    public class TournamentsWinGraphsByPeriod : MaterialTabControl
    {
        /// <summary>
        /// Stored before SplitSummariesByPeriod runs, because that method reads TourneysDatas from
        /// this field rather than from a parameter.
        /// </summary>
        private readonly PlayerReportData _playerReportData;
        private List<PlayerTournamentSummary> _playerTournamentSummariesData180Days;
        private List<PlayerTournamentSummary> _playerTournamentSummariesData1Month;
        private List<PlayerTournamentSummary> _playerTournamentSummariesData90Days;
        private List<PlayerTournamentSummary> _playerTournamentSummariesDataAll;
        private List<ReportHandData> _reportData180Days;
        private List<ReportHandData> _reportData1Month;
        private List<ReportHandData> _reportData90Days;
        private List<ReportHandData> _reportDataAll;

        public TournamentsWinGraphsByPeriod(PlayerTournamentSummaries playerTournamentSummaries, PlayerReportData playerReportData)
        {
            _playerReportData = playerReportData;
            // All eight lists must exist before SplitSummariesByPeriod fills them and BuildTabs
            // reads them, hence this order in the constructor.
            _playerTournamentSummariesDataAll = new List<PlayerTournamentSummary>();
            _playerTournamentSummariesData180Days = new List<PlayerTournamentSummary>();
            _playerTournamentSummariesData90Days = new List<PlayerTournamentSummary>();
            _playerTournamentSummariesData1Month = new List<PlayerTournamentSummary>();
            _reportDataAll = new List<ReportHandData>();
            _reportData180Days = new List<ReportHandData>();
            _reportData90Days = new List<ReportHandData>();
            _reportData1Month = new List<ReportHandData>();
            SplitSummariesByPeriod(playerTournamentSummaries);
            BuildTabs();
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this is ready for BuildTabs
        /// despite its position. The resource lookup happens on first use, and FindResource throws
        /// if the key is absent.
        /// </summary>
        readonly Lazy<Style> ManualPopupStyle =
            new Lazy<Style>(() => (Style)Application.Current.FindResource("ManualPopupStyle"));

        private void SplitSummariesByPeriod(PlayerTournamentSummaries playerTournamentSummaries)
        {
            foreach (var summary in playerTournamentSummaries.GetAllSummariesSorted())
            {
                // Age in fractional days. An entry dated in the future has a negative age and so
                // falls into every period.
                var days = (DateTime.Now - summary.DateStart).TotalDays;

                _playerTournamentSummariesDataAll.Add(summary);
                // The checks are nested because anything under 92 days is also under 182. For
                // example, an entry 100 days old goes to all-time and six months only, while one
                // 20 days old goes to all four lists.
                if (days < 182)
                {
                    _playerTournamentSummariesData180Days.Add(summary);
                    if (days < 92)
                    {
                        _playerTournamentSummariesData90Days.Add(summary);
                    }
                }

                // Checked outside the nesting, but since 31 is below 92 the last-month list is
                // still a subset of the other three.
                if (days < 31)
                {
                    _playerTournamentSummariesData1Month.Add(summary);
                }
            }

            // Hand data is split with the same thresholds, using each hand's own Date, so each
            // period's hands line up with its summaries.
            foreach (var item in _playerReportData.TourneysDatas)
            {
                var days = (DateTime.Now - item.Date).TotalDays;

                _reportDataAll.Add(item);
                if (days < 182)
                {
                    _reportData180Days.Add(item);
                    if (days < 92)
                    {
                        _reportData90Days.Add(item);
                    }
                }

                if (days < 31)
                {
                    _reportData1Month.Add(item);
                }
            }
        }

        private void BuildTabs()
        {
            // The style is applied first; the sizes and background set after it are local values,
            // which take precedence over any setters in that style.
            Style           = ManualPopupStyle.Value;
            MinWidth        = 800;
            MinHeight       = 600;
            Background      = "#2c2c2c".ToBrush();
            // Tabs are added from the longest period to the shortest. A period with no summaries
            // gets no tab, so with no summaries at all the control has no tabs.
            if (_playerTournamentSummariesDataAll.Count > 0)
            {
                // The same view model serves as the view's DataContext and is handed to
                // LoadingControl as IRequireLoad. The last constructor argument is passed as null
                // for every period.
                var vmDataAll = new TournamentsWinGraphViewModel(_playerTournamentSummariesDataAll,
                                                                 _reportDataAll,
                                                                 ConfigCurrencies.I.MainCurrency,
                                                                 null);
                Items.Add(new TabItem
                {
                    Header  = Properties.Common.AllTime,
                    Content = (new LoadingControl {Content = new TournamentsWinGraphView {DataContext = vmDataAll},IRequireLoad = vmDataAll}).WithMargin(20, 20, 20, 20)
                });
            }

            if (_playerTournamentSummariesData180Days.Count > 0)
            {
                var vmData180 = new TournamentsWinGraphViewModel(_playerTournamentSummariesData180Days,
                                                                 _reportData180Days,
                                                                 ConfigCurrencies.I.MainCurrency,
                                                                 null);
                Items.Add(new TabItem
                {
                    Header  = Properties.Common.SixMonths,
                    Content = (new LoadingControl {Content = new TournamentsWinGraphView {DataContext = vmData180},IRequireLoad = vmData180}).WithMargin(20, 20, 20, 20)
                });
            }

            if (_playerTournamentSummariesData90Days.Count > 0)
            {
                var viewModel = new TournamentsWinGraphViewModel(_playerTournamentSummariesData90Days,
                                                                 _reportData90Days,
                                                                 ConfigCurrencies.I.MainCurrency,
                                                                 null);
                Items.Add(new TabItem
                {
                    Header  = Properties.Common.ThreeMonths,
                    Content = (new LoadingControl(){Content = new TournamentsWinGraphView{DataContext = viewModel}, IRequireLoad = viewModel}).WithMargin(20, 20, 20, 20)
                });
            }

            if (_playerTournamentSummariesData1Month.Count > 0)
            {
                var vmData1 = new TournamentsWinGraphViewModel(_playerTournamentSummariesData1Month,
                                                               _reportData1Month,
                                                               ConfigCurrencies.I.MainCurrency,
                                                               null);
                Items.Add(new TabItem
                {
                    Header  = Properties.Common.LastMonth,
                    Content = (new LoadingControl {Content = new TournamentsWinGraphView {DataContext = vmData1},IRequireLoad = vmData1}).WithMargin(20, 20, 20, 20)
                });
            }
        }
    }
}
