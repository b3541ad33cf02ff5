/*
 * Builds the data for a range research report, either synchronously or on a background task.
 * BuildReport first removes any stored result for the report id, then resolves the game type and
 * collects the matching players. It then fills result.Data in one of three ways: by calculating
 * the requested stats, with an empty stat set for custom filter or popup reports that have no
 * stats, or by loading each found player's data through RangeResearchDbServiceOnlyPlayers. The
 * optional observer is told when each phase starts and completes, and the cancellation token stops
 * players being added and is passed into the helper calls.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using System;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    public class RangeReportBuilder
    {
        /// <summary>
        /// May be null; this class only notifies it through the null-conditional operator.
        /// </summary>
        private readonly IRangeReportBuildObserver observer;

        /// <summary>
        /// Replaced at the start of each BuildReport call; the local functions fill this same
        /// object, and it is what the method returns.
        /// </summary>
        private RangeReportResultData result;

        public RangeReportBuilder(IRangeReportBuildObserver observer)
        {
            this.observer = observer;
        }

        /// <summary>
        /// The token is not passed to StartNew, so cancellation only takes effect inside
        /// BuildReport itself.
        /// </summary>
        public async Task<RangeReportResultData> BuildReportAsync(RangeReport report, CancellationToken cancellationToken) =>
            await Task.Factory.StartNew(() => BuildReport(report, cancellationToken));

        public RangeReportResultData BuildReport(RangeReport report, CancellationToken cancellationToken)
        {
            if (report == null)
                throw new ArgumentNullException(nameof(report));

            //чтобы не копились старые и не занимали память
            Workflow.Get<IRangeResearchDbService>().DeleteReport(report.Id);

            result = new RangeReportResultData();

            // An unknown game type option is logged once, and an empty result with no players and
            // no data is returned.
            var gameTypeData = ConfigGameTypes.I.FindGameType(report.GameTypeOptionId);
            if (gameTypeData == null)
            {
                LogSessions.RangeResearch.LogErrorUnqiue("GameTypeOption not found in RangeReportBuilder.BuildReport");
                return result;
            }

            void BuildPlayers()
            {
                observer?.OnFindingPlayersStarted();

                // Errors raised while enumerating players are logged by CatchExceptions rather than
                // ending the build.
                foreach (NicknameRoom nicknameRoom in RangeReportBuildHelper
                    .FindPlayers(report, cancellationToken, observer)
                    .CatchExceptions(LogSessions.RangeResearch))
                {
                    // Once cancellation is requested, the loop keeps enumerating but adds no more
                    // players.
                    if (!cancellationToken.IsCancellationRequested)
                        result.FoundPlayers.Add(nicknameRoom);
                }

                observer?.OnFindingPlayersCompleted();
            }
            
            BuildPlayers();

            if (report.HasStatsToCalculate)
            {
                // When the report hits all players, null is passed in place of a player set;
                // otherwise the found players are passed as a set. GetGameTypeOrThrow resolves the
                // same option id that was checked above.
                result.Data = RangeReportBuildHelper.CalculateStats(
                    report.StatsToCalculate.ToList(),
                    report.HitsAllPlayers(),
                    report.HitsAllPlayers() ? null : result.FoundPlayers.ToHashSet(),
                    observer,
                    ConfigGameTypes.I.GetGameTypeOrThrow(report.GameTypeOptionId),
                    cancellationToken);
            }
            else if (report.IsCustomFilterReport || report.IsCustomPopupReport)
            {
                // Leaves an empty data set rather than null, so callers still get a usable object.
                result.Data = new GameTypeStatData();
                LogSessions.RangeResearch.LogWarning("Trying to build range research report for custom popup without any stat in it.");
            }
            else
            {
                // This fallback loads each found player's own stored data and merges it.
                void LoadData()
                {
                    observer?.OnLoadingDataStarted();
                    result.Data = new RangeResearchDbServiceOnlyPlayers().GetReportData(result.FoundPlayers, observer, report.GameTypeOptionId, cancellationToken);
                    observer?.OnLoadingDataCompleted();
                }

                LoadData();
            }

            return result;
        }
    }
}
