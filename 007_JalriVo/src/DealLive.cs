/*
 * Describes board cards dealt on a street, kept as one string, with properties that cut out the
 * flop part, the turn part and the newest cards. Verify ties the string length to the street:
 * blank preflop, then 6, 8 and 10 characters for flop, turn and river. The slicing getters rely on
 * such lengths, because Substring throws when the string is too short. Clone copies Street and
 * Board into an instance built with the parameterless constructor.
 */
using System;
using System.Runtime.CompilerServices;

namespace JalriVo
{
    public class DealLive : IVerifiableLiveAction
    {
        public Street Street;
        /// <summary>
        /// The length grows by 2 with each street after the flop.
        /// </summary>
        public string Board;
        /// <summary>
        /// Set only by the long constructor; the parameterless constructor leaves it 0.
        /// </summary>
        private readonly long gameNumber;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DealLive()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DealLive(long gameNumber)
        {
            this.gameNumber = gameNumber;
        }
        public string FlopBoard
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Throws if Board is null or shorter than 6 characters.
                return this.Board.Substring(0, 6);
            }
        }
        public string TurnBoard
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.Board.Substring(0, 8);
            }
        }
        public string StreetCards
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // On turn and river this returns the last 2 characters. For example, a valid
                // 8-character turn board yields characters 6 and 7. On the flop it returns the
                // whole board.
                if (this.Street != Street.Flop)
                    return this.Board.Substring(this.Board.Length - 2, 2);
                return this.Board;
            }
        }
        public long GameNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.gameNumber;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Verify()
        {
            // Preflop accepts a null, empty or whitespace-only board.
            if ((this.Street == Street.Preflop) && (!string.IsNullOrWhiteSpace(this.Board)))
                throw new InvalidOperationException("Board on preflop should be null");
            // Board?.Length is null for a null board, and null != 6 is true, so a missing board
            // fails here and on turn and river.
            if ((this.Street == Street.Flop) && (this.Board?.Length != 6))
                throw new InvalidOperationException(
                    string.Format("Invalid flop board \"{0}\"", this.Board));
            if ((this.Street == Street.Turn) && (this.Board?.Length != 8))
                throw new InvalidOperationException(
                    string.Format("Invalid turn board \"{0}\"", this.Board));
            if ((this.Street == Street.River) && (this.Board?.Length != 10))
                throw new InvalidOperationException(
                    string.Format("Invalid river board \"{0}\"", this.Board));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Format("{0}: {1}", this.Street, this.Board);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ILiveAction Clone()
        {
            return new DealLive
                   {
                       Street = this.Street,
                       Board = this.Board
                   };
        }
    }
}
