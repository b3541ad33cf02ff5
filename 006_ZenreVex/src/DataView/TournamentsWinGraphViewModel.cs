/*
 * Builds the data of a tournament win graph: one point per counted tournament, with the running
 * net won taken after each tournament in start order. Load sums prizes and buy-ins, converted into
 * Currency, into a TournamentWinGraphSummary. It scales the running values to 0..1 and adds grid
 * lines at the lowest value, zero and the highest value. Then it publishes HandsCount, Graph and
 * Summary, each of which raises PropertyChanged. LoadAsync runs the same work on a background
 * task.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The win graph of tournaments: the running net won after each tournament in date order, in
    /// Currency, and the summary of them. The hands of the tournaments come either as a list or,
    /// when the list is null, from the callback at load time.
    /// </summary>
    public class TournamentsWinGraphViewModel : ObservableObject, IRequireLoad
    {
        private readonly List<PlayerTournamentSummary> summaries;
        /// <summary>
        /// When null, the hand count comes from getReportDatas at load time instead.
        /// </summary>
        private readonly List<ReportHandData> reportDatas;
        private readonly Func<List<ReportHandData>> getReportDatas;
        private readonly Currencies currency;

        /// <summary>
        /// Starts true, so a view bound before the first Load already shows the loading state.
        /// </summary>
        private bool isLoading = true;
        private WinGraphViewModel graph;
        private TournamentWinGraphSummary summary;
        private int handsCount;

        public TournamentsWinGraphViewModel(List<PlayerTournamentSummary> summaries, List<ReportHandData> reportDatas, Currencies currency, Func<List<ReportHandData>> getReportDatas)
        {
            this.summaries = summaries;
            this.reportDatas = reportDatas;
            this.currency = currency;
            this.getReportDatas = getReportDatas;
        }

        public bool IsLoading
        {
            get { return isLoading; }
            set { isLoading = value; RaisePropertyChanged(nameof(IsLoading)); }
        }

        public WinGraphViewModel Graph
        {
            get { return graph; }
            set { graph = value; RaisePropertyChanged(nameof(Graph)); }
        }

        public TournamentWinGraphSummary Summary
        {
            get { return summary; }
            set { summary = value; RaisePropertyChanged(nameof(Summary)); }
        }

        public int HandsCount
        {
            get { return handsCount; }
            set { handsCount = value; RaisePropertyChanged(nameof(HandsCount)); }
        }

        public async Task LoadAsync()
        {
            // Load runs on a task-pool thread, so its PropertyChanged events are raised from that
            // thread.
            await Task.Factory.StartNew(Load);
        }

        /// <summary>
        /// A tournament whose info is unknown, or whose buy-in is unknown, is left out.
        /// </summary>
        public void Load()
        {
            IsLoading = true;
            var tournamentInfos = Workflow.Get<TournamentInfoRepository>();
            var newSummary = new TournamentWinGraphSummary {Currency = currency};
            // The leading 0 puts the curve's start at the origin. The number of points is one more
            // than the number of counted tournaments.
            var netWons = new List<double> {0};
            foreach (var tournament in summaries.OrderBy(x => x.DateStart))
            {
                TournamentInfo info = tournamentInfos.Get(tournament.TournamentId);
                // An unknown tournament, or one whose total investment comes back null, is skipped
                // before anything is added to the summary.
                double? invested = info == null ? null : tournament.TotalMoneyInvested(info);
                if (invested == null)
                    continue;
                // Prize and investment are converted from the tournament's own currency into the
                // graph's currency.
                double prize = ((double) tournament.Prize).ConvertCurrencies(info.Currency, currency);
                double buyIns = invested.Value.ConvertCurrencies(info.Currency, currency);
                // DateStarts is taken from the first tournament actually counted, not the first
                // summary.
                if (newSummary.TournamentsCount == 0)
                    newSummary.DateStarts = tournament.DateStart;
                newSummary.DateEnds = tournament.DateEnd;
                newSummary.IncrementWinnings(prize, buyIns);
                netWons.Add(newSummary.NetWon);
            }

            // Including 0 in min and max keeps the zero line inside the graph. With net wons 0,
            // -10, 30: min is -10, max is 30, height is 40, and y is 0.75, 1 and 0 (0 is the top).
            var min = Math.Min(0, netWons.Min());
            var max = Math.Max(0, netWons.Max());
            // When every value is 0, min equals max; a height of 1 avoids dividing by zero.
            var height = max > min ? max - min : 1;
            // Count is 0 when no tournament was counted; X is then fixed at 0 to avoid dividing by
            // zero.
            var count = netWons.Count - 1;
            var points = netWons.Select((netWon, i) =>
            {
                var y = (max - netWon) / height;
                // All four series get the same y, since only net won is known per tournament.
                return new WinGraphPoint {X = count == 0 ? 0 : i / (double) count, AmountWon = y, AllinEv = y, AmountWonAtSd = y, AmountWonWithoutSd = y};
            }).ToList();
            // Distinct drops the duplicate line when min or max is itself 0.
            var horizontalGridLines = new[] {min, 0, max}.Distinct().Select(amount => new GraphGridLineData
            {
                Offset = (max - amount) / height,
                Title = WinGraphHelper.GetTitle(Math.Round(amount, 2), currency.ToAbbreviation()),
                IsMainAxe = amount == 0
            }).ToList();
            var verticalGridLines = new List<GraphGridLineData>
            {
                new GraphGridLineData {Offset = 0, Title = "0", IsMainAxe = true},
                new GraphGridLineData {Offset = 1, Title = count.ToString(CultureInfo.InvariantCulture)}
            };
            var options = new WinGraphOptions {IsNetWonShown = true};

            // The given list wins, then the callback's list, and 0 when both are absent.
            HandsCount = (reportDatas ?? getReportDatas?.Invoke() ?? new List<ReportHandData>()).Count;
            Graph = new WinGraphViewModel(points, verticalGridLines, horizontalGridLines, null, currency.ToAbbreviation(), new Range(0, count), new Range(min, max), options);
            Summary = newSummary;
            IsLoading = false;
        }
    }
}
