/*
 * Records a showdown event for one seat: the seat number and the pocket cards shown, with null
 * standing for a muck. Verify checks that the seat lies in the range 1 to 10, and Clone returns a
 * new instance carrying the same two fields.
 */
using System;
using System.Runtime.CompilerServices;
using static System.Runtime.CompilerServices.MethodImplOptions;

namespace JalriVo
{
    public class ShowedCardsLive : IVerifiableLiveAction, ILiveAction
    {
        #region props & fields

        public int SeatNmb;

        /// <summary>
        /// null if he has mucked
        /// </summary>
        public string PoketCards;

        #endregion

        #region functions

        [MethodImpl(NoInlining)]
        public void Verify()
        {
            // Seats are numbered from 1, so 0, negatives and anything above 10 are rejected; the
            // cards are not checked here.
            if (SeatNmb <= 0 || SeatNmb > 10)
                throw new InvalidOperationException("Invalid seat nmb = " + SeatNmb);
        }

        #endregion

        #region ToString
        [MethodImpl(NoInlining)]
        public override string ToString()
        {
            return string.Format("{0} showed {1}", SeatNmb, PoketCards);
        }

        #endregion

        #region ILiveAction
        [MethodImpl(NoInlining)]
        public ILiveAction Clone()
        {
            return new ShowedCardsLive()
            {
                SeatNmb = SeatNmb,
                PoketCards = PoketCards
            };
        }
        #endregion
    }
}
