using System;
using System.Runtime.CompilerServices;
using static System.Runtime.CompilerServices.MethodImplOptions;

namespace JalriVo
{
    public class PlayerSeatInfoLive
    {
        #region props & fields

        /// <summary>
        /// ex. 1 : seat 1
        /// </summary>
        public int SeatNmb; 

        /// <summary>
        /// ex. 0 : seat 0
        /// </summary>
        public int SeatIndex
        {
            // Zero-based index for array lookup: seat 1 maps to 0 and seat 10 to 9. Verify keeps
            // SeatNmb in 1..10, so the index stays in 0..9.
            [MethodImpl(NoInlining)]
            get => SeatNmb - 1;
        }

        /// <summary>
        /// the nickname of the player
        /// </summary>
        public string Nickname;

        /// <summary>
        /// stack size of the player
        /// </summary>
        public double Stacksize;

        /// <summary>
        /// indicates if the player is dealer 
        /// </summary>
        public bool IsDealer;

        /// <summary>
        /// pocket cards the player has
        /// </summary>
        public string PocketCards; //null if N/A

        /// <summary>
        /// true if he posted small blind
        /// </summary>
        public bool PostedSmallBlind;

        /// <summary>
        /// true if posted big blind
        /// </summary>
        public bool PostedBigBlind;

        /// <summary>
        /// if this player posted BB out of queue
        /// </summary>
        public bool PostedBigBlindOutOfQueue;

        /// <summary>
        /// if this player posted SB out of queue
        /// </summary>
        public bool PostedSmallBlindOutOfQueue;

        /// <summary>
        /// if player posted staddle
        /// </summary>
        public bool PostedStraddle;

        /// <summary>
        /// true if this player is hero
        /// </summary>
        public bool IsHero;
        #endregion

        #region functions

        [MethodImpl(NoInlining)]
        public void Verify()
        {
            // Seats are numbered 1 to 10, so 0, negative numbers and 11 or more are rejected.
            if (SeatNmb <= 0 || SeatNmb > 10)
                throw new InvalidOperationException("Invalid SeatNmb");

            // Null, empty and whitespace-only nicknames are rejected.
            if (String.IsNullOrWhiteSpace(Nickname))
                throw new InvalidOperationException("Invaid Nickname");
        }

        [MethodImpl(NoInlining)]
        public PlayerSeatInfoLive Clone()
        {
            // Copies every field one by one, so a field added to the class must be added here or
            // the copy drops it.
            return new PlayerSeatInfoLive()
            {
                SeatNmb = SeatNmb,
                Nickname = Nickname,
                IsDealer = IsDealer,
                Stacksize = Stacksize,
                PocketCards = PocketCards,
                IsHero = IsHero,
                PostedSmallBlind = PostedSmallBlind,
                PostedBigBlind = PostedBigBlind,
                PostedBigBlindOutOfQueue = PostedBigBlindOutOfQueue,
                PostedSmallBlindOutOfQueue = PostedSmallBlindOutOfQueue,
                PostedStraddle = PostedStraddle
            };
        }
        #endregion

        #region ToString

        [MethodImpl(NoInlining)]
        public override string ToString()
        {
            // Only seat, nickname and stack are printed; the dealer, hero, blind and card fields
            // are left out.
            return String.Format("#{0}, {1}, {2}", SeatNmb, Nickname, Stacksize);
        }

        #endregion
    }
}
