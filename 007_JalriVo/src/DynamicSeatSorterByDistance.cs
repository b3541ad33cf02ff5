/*
 * Orders seat states by how far each seat number lies after a starting seat on a table of
 * tableSize seats, wrapping past the highest number. Sorting a list with it puts the seat just
 * after the start first and the start itself last.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace JalriVo
{
    public class DynamicSeatSorterByDistance : IComparer<LiveDynamicSeatState>
    {
        private readonly int dealerSeatNmb;
        private readonly int tableSize;

        /// <summary>
        /// dealerSeatNmb is the starting seat: it sorts last, the seat after it first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DynamicSeatSorterByDistance(int dealerSeatNmb, int tableSize)
        {
            this.dealerSeatNmb = dealerSeatNmb;
            this.tableSize = tableSize;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Compare(LiveDynamicSeatState x, LiveDynamicSeatState y)
        {
            if (x == null)
            {
                throw new ArgumentNullException(@"x");
            }

            if (y == null)
            {
                throw new ArgumentNullException(@"y");
            }

            var compareX = GetRelativeSeatNmb(x.SeatNmb, this.dealerSeatNmb, this.tableSize);
            var compareY = GetRelativeSeatNmb(y.SeatNmb, this.dealerSeatNmb, this.tableSize);
            // The relative number is negated, so larger distances sort first. For example, with
            // start 3 and tableSize 6, seats 4, 5, 6, 1, 2, 3 get 5, 4, 3, 2, 1, 0 and sort in
            // that order.
            return -compareX.CompareTo(compareY);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetRelativeSeatNmb(int seatNmb,
                                              int startingSeatNmb,
                                              int tableSize)
        {
            // For seats numbered 1 to tableSize, the result is 0 to tableSize-1, and 0 means the
            // starting seat.
            var res = startingSeatNmb - seatNmb;
            if (res < 0)
            {
                res += tableSize;
            }

            return res;
        }
    }
}
