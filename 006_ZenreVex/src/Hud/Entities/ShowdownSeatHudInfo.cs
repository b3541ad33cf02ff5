/*
 * Holds one player's showdown data for the HUD: seat number, pocket cards, all-in win chance and
 * nickname, copied from a PlayerInHand by FromPlayer.
 */
using System;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud.Entities
{
    public class ShowdownSeatHudInfo
    {
        #region Properties

        private int _seatNmb;

        public int SeatNmb
        {
            get { return _seatNmb; }
            set { _seatNmb = value; }
        }

        private IPocketCards _cards;

        public IPocketCards Cards
        {
            get { return _cards; }
            set { _cards = value; }
        }

        /// <summary>
        /// Mirrors the player's WinAllInChance, so a missing value stays null here instead of
        /// becoming zero.
        /// </summary>
        private double? _allinEquity;

        public double? AllinEquity
        {
            get { return _allinEquity; }
            set { _allinEquity = value; }
        }

        private string _nickname;

        public string Nickname
        {
            get { return _nickname; }
            private set { _nickname = value; }
        }

        #endregion Properties

        #region Methods

        public static ShowdownSeatHudInfo FromPlayer(PlayerInHand player)
        {
            // A null player throws instead of yielding an empty entry; Nickname can only be filled
            // here because its setter is private.
            if (player == null) throw new ArgumentNullException("player");
            return new ShowdownSeatHudInfo()
            {
                SeatNmb = player.SeatNmb,
                Cards = player.PocketCards,
                AllinEquity = player.WinAllInChance,
                Nickname = player.Nickname
            };
        }

        #endregion Methods
    }
}
