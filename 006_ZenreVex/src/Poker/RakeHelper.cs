/*
 * Estimates rake at 4.5% of the pot, capped at 3.00 per pot; both values are set in the static
 * constructor.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
    public static class RakeHelper
    {
        static double CapHiPotPercentage;
        static double CapHiPotAmount;

        #region GetRakeApprox
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetRakeApprox(double curPot, double potDelta)
        {
            double potBeforeAction = 0;
            double rake = 0;

            // This is the rake already owed on the pot before the new chips. For example, curPot
            // 70 and potDelta 10 give 2.70 here; adding 0.45 would pass the cap, so 0.30 is
            // returned.
            potBeforeAction = (curPot - potDelta) * CapHiPotPercentage;

            if (potBeforeAction >= CapHiPotAmount)
            {
                return 0;
            }

            rake = potDelta * CapHiPotPercentage;

            if (potBeforeAction + rake >= CapHiPotAmount)
            {
                return Math.Round(CapHiPotAmount - potBeforeAction, 2, MidpointRounding.ToEven);
            }

            return Math.Round(rake, 2, MidpointRounding.ToEven);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetRakeApprox(double pot)
        {
            return GetRakeApprox(pot, pot);
        }
        #endregion

        static RakeHelper()
        {
            CapHiPotPercentage = 0.045;
            CapHiPotAmount = 3.00;
        }
    }
}
