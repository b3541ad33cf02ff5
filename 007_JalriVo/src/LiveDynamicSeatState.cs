/*
 * Tracks one seat during a street: its number, nickname, amount bet and latest action, with the
 * fold flag worked out from that action instead of stored.
 */
using System;
using System.Runtime.CompilerServices;
using static System.Runtime.CompilerServices.MethodImplOptions;

namespace JalriVo
{
    public class LiveDynamicSeatState
    {    
        #region props & fields
        public ActionType? LastActionOnStreet; //null if player did not do any action on street

        //fold state

        public bool IsFolded
        {
            // True only while the latest action is Fold; null, meaning no action yet on the
            // street, counts as not folded.
            [MethodImpl(NoInlining)]
            get => LastActionOnStreet == ActionType.Fold;
        }

        public double BetAmount;

        public int SeatNmb;

        public string Nickname;
        #endregion

        #region ToString 

        [MethodImpl(NoInlining)]
        public override string ToString()
        {
            return  String.Format("{0}: {1} {2} ({3})", SeatNmb, Nickname, LastActionOnStreet, BetAmount);
        }


        #endregion
    }
}
