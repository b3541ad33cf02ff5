/*
 * Builds the report's win graph. Update starts UpdateAsync without awaiting it. UpdateAsync hands
 * the base a delegate that takes a cancellation token and builds either a cash or a tournament
 * graph from the filtered data.
 */
using System.Linq;
using System.Threading.Tasks;
using Common;
using ZenreVex.Config;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The win graph of the player's hands (cash, WinGraphReportViewModel) or tournaments
    /// (TournamentsWinGraphViewModel) in the report's date range that pass its filter.
    /// </summary>
    public class GraphsReportViewModel : ReportViewModel
    {
        private ObservableObject graph;

        public GraphsReportViewModel(bool isTourney)
        {
            Type = ReportTypes.Graphs;
            IsTourney = isTourney;
            Name = Type.GetName();
            // Type, IsTourney and Name are set before LoadSettings is called.
            LoadSettings();
        }

        /// <summary>
        /// A WinGraphReportViewModel for cash, a TournamentsWinGraphViewModel for tournaments;
        /// loaded when set.
        /// </summary>
        public ObservableObject Graph
        {
            get { return graph; }
            private set
            {
                graph = value;
                RaisePropertyChanged(nameof(Graph));
            }
        }

        public override void Update()
        {
            // The returned task is discarded, so the caller neither waits for it nor sees its
            // result.
            _ = UpdateAsync();
        }

        public Task UpdateAsync()
        {
            return UpdateAsync(token =>
            {
                if (!IsTourney)
                {
                    var cashGraph = new WinGraphReportViewModel(GetFilteredHands(token), false);
                    // The graph is loaded before the cancellation check. A cancelled run throws
                    // there and never replaces the graph already shown.
                    cashGraph.Load();
                    token.ThrowIfCancellationRequested();
                    Graph = cashGraph;
                    return;
                }

                var tournaments = GetFilteredTournaments(token);
                // A hash set of the filtered tournaments' ids keeps only the hands from those
                // tournaments. For example, with tournaments 5 and 7 kept, a hand from tournament
                // 9 is dropped.
                var tournamentIds = tournaments.Select(x => x.Summary.TournamentId).ToHashSet();
                // Takes the summaries of the filtered tournaments, their hands, and the main
                // currency from ConfigCurrencies.I, with null as the last argument.
                var tournamentsGraph = new TournamentsWinGraphViewModel(tournaments.Select(x => x.Summary).ToList(),
                    GetFilteredHands(token).Where(x => tournamentIds.Contains(x.TournamentId)).ToList(), ConfigCurrencies.I.MainCurrency, null);
                tournamentsGraph.Load();
                // This check after Load makes sure a cancelled run does not assign Graph.
                token.ThrowIfCancellationRequested();
                Graph = tournamentsGraph;
            });
        }
    }
}
