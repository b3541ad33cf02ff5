using System;
using System.Collections.Generic;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A stretch of cash play without a long pause: its hands, time span and winnings.
    /// </summary>
    public class CashSession
    {
        public DateTime DateStarts { get; private set; }

        public DateTime DateEnds { get; private set; }

        public List<ReportHandData> Hands { get; } = new List<ReportHandData>();

        public WinningsData WinningsData { get; } = WinningsData.InMainCurrency();

        /// <summary>
        /// A one-hand session has no length.
        /// </summary>
        public TimeSpan Length => DateEnds - DateStarts;

        public CashSession(ReportHandData firstHand)
        {
            DateStarts = firstHand.Date;
            DateEnds = firstHand.Date;
            Add(firstHand);
        }

        /// <summary>
        /// Widens the time span to the hand and adds it to the hands and winnings.
        /// </summary>
        public void Add(ReportHandData hand)
        {
            if (hand.Date < DateStarts)
                DateStarts = hand.Date;
            if (hand.Date > DateEnds)
                DateEnds = hand.Date;

            Hands.Add(hand);
            WinningsData.Add(hand);
        }

        /// <summary>
        /// Adds a hand just imported, seen from the player's seat.
        /// </summary>
        public void Add(Hand hand, NicknameRoom player)
        {
            Add(ReportHandData.FromHand(hand, hand.FindPlayer(player.Nickname), hand.IdInDatabase, Workflow.Get<PlayersBaseStatsRepository>()));
        }

        /// <summary>
        /// A hand belongs to the session when it was played within it or less than
        /// SessionsHelper.MaxInactiveIntervalInSession before its start or after its end.
        /// </summary>
        public bool OverlapsHand(Hand hand)
        {
            if (hand.DatePlayed >= DateStarts && hand.DatePlayed <= DateEnds)
                return true;
            if (hand.DatePlayed > DateEnds)
                return hand.DatePlayed - DateEnds < SessionsHelper.MaxInactiveIntervalInSession;
            return DateStarts - hand.DatePlayed < SessionsHelper.MaxInactiveIntervalInSession;
        }
    }
}
