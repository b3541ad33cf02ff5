/*
 * Groups tournament results into one playing session whose time span grows as summaries are added,
 * and decides whether a hand falls inside or near that span. Add feeds each summary into the date
 * bounds, the row list, the win totals and the rebuy count together, so all four describe the same
 * set of tournaments. Tournaments and WinData must be assigned before the first Add, since Add
 * calls into both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class TournamentSession
    {
        private DateTime _dateStarts;
        public DateTime DateStarts
        {
            get { return _dateStarts; }
            set { _dateStarts = value; }
        }

        private DateTime _dateEnds;
        public DateTime DateEnds
        {
            get { return _dateEnds; }
            set { _dateEnds = value; }
        }

        /// <summary>
        /// Never negative: when the end is not after the start, as before any summary has widened
        /// the span, the length is zero.
        /// </summary>
        public TimeSpan Length
        {
            get
            {
                if (DateEnds <= DateStarts)
                    return TimeSpan.Zero;
                else
                    return (DateEnds - DateStarts);
            }
        }

        private List<LastTournamentsReportRow> _tournaments;
        public List<LastTournamentsReportRow> Tournaments
        {
            get { return _tournaments; }
            set { _tournaments = value; }
        }

        private TournamentsWinData _winData;
        public TournamentsWinData WinData
        {
            get { return _winData; }
            set { _winData = value; }
        }

        private Currencies _currency;
        public Currencies Currency
        {
            get { return _currency; }
            set { _currency = value; }
        }

        private int _rebuysCount;
        public int RebuysCount
        {
            get { return _rebuysCount; }
            set { _rebuysCount = value; }
        }

        public void Add(PlayerTournamentSummary summary, TournamentInfo info)
        {
            DateEnds = DateTimeHelper.Max(summary.DateEnd, DateEnds);
            DateStarts = DateTimeHelper.Min(summary.DateStart, DateStarts);
            Tournaments.Add(new LastTournamentsReportRow(summary, info, Currency));
            WinData.Add(summary, info, Currency);
            RebuysCount += summary.RebuysCount;
        }
        
        /// <summary>
        /// A hand belongs to the session when it lies inside the span, or within
        /// MaxInactiveIntervalInSession before the start or after the end; the gap must be strictly
        /// smaller, so a hand exactly that far away does not overlap.
        /// </summary>
        public bool OverlapsHand(Hand hand)
        {
            if (new DateRange(DateStarts, DateEnds).Contains(hand.DatePlayed))
                return true;
            if (hand.DatePlayed > DateEnds)
            {
                if (hand.DatePlayed - DateEnds < SessionsHelper.MaxInactiveIntervalInSession)
                    return true;
            }
            if (hand.DatePlayed < DateStarts)
            {
                return DateStarts - hand.DatePlayed < SessionsHelper.MaxInactiveIntervalInSession;
            }
            return false;
        }
    }
}
