/*
 * Groups the player's tournaments into sessions and gives them newest first, together with one
 * total of their winnings. GetSessions walks the tournament summaries in order while holding a
 * lock on psd. It skips tournaments the repository does not know and opens a new session whenever
 * the gap since the current session's end is too long. Each session is then wrapped in a view
 * model that shares psd and Players. When a session is selected, its graph is loaded in the
 * background.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The tournament sessions of the player: tournaments in date order joined into one session
    /// while each starts less than SessionsHelper.MaxInactiveIntervalInSession after the session's
    /// end, as cash hands are joined; newest session first, amounts in the main currency.
    /// </summary>
    public class TournamentSessionsViewModel : SessionsViewModel<TournamentSessionViewModel, TournamentsWinData>
    {
        /// <summary>
        /// Handed to every TournamentSessionViewModel built by GetSessions.
        /// </summary>
        public IPlayersProvider Players;

        /// <summary>
        /// Only tournaments started in ReportDateRange and known to the tournament repository.
        /// </summary>
        protected override IEnumerable<TournamentSessionViewModel> GetSessions(PlayerStatisticsData psd, out TournamentsWinData summary)
        {
            if (psd == null) throw new ArgumentNullException(nameof(psd));

            var currency = ConfigCurrencies.I.MainCurrency;
            var tournamentInfos = Workflow.Get<TournamentInfoRepository>();
            var sessions = new List<TournamentSession>();
            TournamentSession current = null;
            summary = new TournamentsWinData();

            // The summaries are enumerated while holding the lock on psd itself.
            lock (psd)
            {
                // A player without tournament summaries gets an empty list, and the out summary
                // stays a fresh, empty TournamentsWinData.
                if (psd.TournamentSummaries == null)
                    return new List<TournamentSessionViewModel>();

                // The gap test below compares each start with the previous session's end, so
                // sessions are joined correctly only when the summaries come in ascending start
                // order.
                foreach (var tournament in psd.TournamentSummaries.GetAllSummariesSorted().Where(x => ReportDateRange == null || ReportDateRange.Hits(x.DateStart)))
                {
                    TournamentInfo info = tournamentInfos.Get(tournament.TournamentId);
                    if (info == null)
                        continue;
                    // With an interval of 30 minutes and a session ending at 20:00, a tournament
                    // starting at 20:20 joins that session. One starting at 20:30 or later opens a
                    // new one.
                    if (current == null || tournament.DateStart - current.DateEnds >= SessionsHelper.MaxInactiveIntervalInSession)
                    {
                        current = new TournamentSession
                        {
                            DateStarts = tournament.DateStart,
                            DateEnds = tournament.DateEnd,
                            Tournaments = new List<LastTournamentsReportRow>(),
                            WinData = new TournamentsWinData(),
                            Currency = currency
                        };
                        sessions.Add(current);
                    }

                    current.Add(tournament, info);
                }
            }

            // The overall summary is built from the sessions' own win data, so it covers only the
            // tournaments kept above.
            foreach (var session in sessions)
                summary.Add(session.WinData);

            // Negated ticks make SortBy put the latest start first.
            return sessions.Select(x => new TournamentSessionViewModel(x, psd, Players)).ToList().SortBy(x => -x.DateStarts.Ticks);
        }

        protected override async void SelectedSessionChangedHandler(TournamentSessionViewModel selectedSession)
        {
            // No selection, or a session without a graph, leaves nothing to load.
            if (selectedSession?.Graph == null)
                return;
            await selectedSession.Graph.LoadAsync();
        }
    }
}
