/*
 * Finds the small-blind and big-blind seats from a list of occupied seats and the dealer's seat.
 * With exactly two seats, the dealer is the small blind and the other seat is the big blind. With
 * more seats, both methods sort the list and walk it starting at the dealer's index.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using JalriVo.Common;

namespace JalriVo.LiveActions
{
    public class HandStatesHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int FindBBSeatNmb(List<int> seatNumbers, int dealerSeatNmb)
        {
            if (seatNumbers.Count == 2)
                return seatNumbers.First(x => x != dealerSeatNmb);

            // List.Sort reorders the caller's own list. The caller sees this change after the
            // method returns.
            seatNumbers.Sort();

            int dealerIdx = seatNumbers.IndexOf(dealerSeatNmb);
            // The big blind skips one more seat than the small blind lookup does, so it takes the
            // second seat in the walk from the dealer.
            return seatNumbers.RoundEnumerateNext(dealerIdx).Skip(1).First();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int FindSBSeatNmb(List<int> seatNumbers, int dealerSeatNmb)
        {
            if (seatNumbers.Count == 2)
                return seatNumbers.First(x => x == dealerSeatNmb);

            seatNumbers.Sort();

            int dealerIdx = seatNumbers.IndexOf(dealerSeatNmb);
            return seatNumbers.RoundEnumerateNext(dealerIdx).First();
        }
    }
}
