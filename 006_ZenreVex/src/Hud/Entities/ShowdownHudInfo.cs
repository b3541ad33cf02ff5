/*
 * Gathers what a showdown HUD needs from a hand: the board string, the hand itself, and one seat
 * entry for each non-hero player whose pocket cards are known.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud.Entities
{
    public class ShowdownHudInfo
    {
        private List<ShowdownSeatHudInfo> _seatInfos;

        public List<ShowdownSeatHudInfo> SeatInfos
        {
            get { return _seatInfos; }
            set { _seatInfos = value; }
        }

        private string _board;

        public string Board
        {
            get { return _board; }
            set { _board = value; }
        }

        private Hand _hand;

        public Hand Hand
        {
            get { return _hand; }
            private set { _hand = value; }
        }

        public static ShowdownHudInfo FromHand(Hand hand)
        {
            if (hand == null)
                throw new ArgumentNullException("hand");
            var data = new ShowdownHudInfo()
            {
                Board = hand.Board,
                SeatInfos = hand.Players
                    .Where(x => !x.IsHero && x.PocketCards != null)
                    .ToList(x => ShowdownSeatHudInfo.FromPlayer(x)),
                Hand = hand
            };
            // Returns null rather than an empty object when no such player exists, so callers must
            // check for null before displaying anything.
            if (data.SeatInfos.Count == 0)
            {
                return null;
            }
            return data;
        }
    }
}
