/*
 * Decides hand by hand whether a ReportHandData passes a ReportFilter. The constructor works out
 * once which checks the filter leaves open. ProcessReportHandData then keeps a running session
 * length from the gaps between consecutive hands and applies the rebuy, tournament-info and
 * hand-data checks, returning false at the first failure. _currentSessionLength and _lastHandDate
 * carry over between calls, so the session length only means something when a helper is fed hands
 * in date order.
 */
using System;
using Common;
using System.Runtime.CompilerServices;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class ReportFilterHelper
    {
        private readonly bool _filterTournaments;
        private readonly PlayerStatisticsData _playerStatistics;
        private ReportFilter _reportFilter;
        private bool _ignoreSessionLength;
        private bool _ignoreTournamentInfo;
        private bool _ignoreRebuys;
        private TournamentInfoRepository _tournamentInfoRepository;
        private TimeSpan _currentSessionLength;
        private DateTime _lastHandDate;

        public ReportFilterHelper(ReportFilter reportFilter, bool filterTournaments, PlayerStatisticsData playerStatistics)
        {
            _reportFilter = reportFilter;
            _filterTournaments = filterTournaments;
            _playerStatistics = playerStatistics;
            // A check is skipped where the filter leaves that part open.
            _ignoreSessionLength = reportFilter.ReportHandDataFilter.CurrentSessionLengthMinutes.Overlaps(new ReportHandDataFilter().CurrentSessionLengthMinutes);
            _ignoreTournamentInfo = reportFilter.TournamentInfoFilter.HitsAllHands();
            // Rebuy counts are looked up only when the filter's rebuy range differs from the
            // default.
            _ignoreRebuys = reportFilter.IsRebuysRangeDefault;
            _tournamentInfoRepository = Workflow.Get<TournamentInfoRepository>();
        }

        /// <summary>
        /// The skip flags come from the constructor's filter, and assigning another filter here
        /// leaves them as they were.
        /// </summary>
        public ReportFilter ReportFilter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _reportFilter;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _reportFilter = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ProcessReportHandData(ReportHandData data)
        {
            TournamentInfo tournamentInfo;

            if (!_ignoreSessionLength)
            {
                // A gap longer than the allowed inactive interval starts a new session at zero; a
                // shorter gap is added to the length. After a reset at 10:00, hands at 10:05 and
                // 10:12 give lengths of 5 and then 12 minutes.
                if (data.Date - _lastHandDate > SessionsHelper.MaxInactiveIntervalInSession)
                {
                    _currentSessionLength = new TimeSpan();
                }
                else
                {
                    _currentSessionLength += data.Date - _lastHandDate;
                }

                // This is updated only while session length is filtered, since nothing else reads
                // it.
                _lastHandDate = data.Date;
            }

            // Non-tournament mode skips the rebuy and tournament-info checks but still applies the
            // hand filter and session length.
            if (!_filterTournaments)
            {
                return ReportFilter.ReportHandDataFilter.Hits(data) &&
                       (_ignoreSessionLength || ReportFilter.ReportHandDataFilter.CurrentSessionLengthMinutes.Contains(_currentSessionLength.TotalMinutes));
            }

            if (!_ignoreRebuys)
            {
                // A tournament with no stored summary counts as zero rebuys.
                var rebuysCount = _playerStatistics.TournamentSummaries.GetSummary(data.TournamentId)?.RebuysCount ?? 0;
                if (!ReportFilter.RebuysRange.Contains(rebuysCount))
                {
                    return false;
                }
            }

            if (!_ignoreTournamentInfo)
            {
                tournamentInfo = _tournamentInfoRepository.Get(data.TournamentId);

                // While the tournament filter is active, a hand whose tournament has no stored
                // info is rejected.
                if (tournamentInfo == null)
                {
                    return false;
                }

                if (!ReportFilter.TournamentInfoFilter.Hits(tournamentInfo))
                {
                    return false;
                }
            }

            if (!ReportFilter.ReportHandDataFilter.Hits(data))
            {
                return false;
            }

            if (_ignoreSessionLength)
            {
                return true;
            }

            return ReportFilter.ReportHandDataFilter.CurrentSessionLengthMinutes.Contains(_currentSessionLength.TotalMinutes);
        }
    }
}
