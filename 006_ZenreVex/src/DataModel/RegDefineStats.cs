/*
 * Holds, for one nickname and room, the total hands and the hands counted for VPIP and PFR, and
 * derives both as percentages. Each percentage is computed once, on first read, from the counts at
 * that moment, so the counts must be filled in first.
 */
using System;
using System.Runtime.CompilerServices;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    public class RegDefineStats
    {
        public NicknameRoom NicknameRoom;

        public int Hands;
        public int HandsVpip;
        public int HandsPfr;

        private Lazy<double> lazyVpip;

        /// <summary>
        /// Once read, the value stays fixed even if Hands or HandsVpip change later.
        /// </summary>
        public double Vpip => lazyVpip.Value;

        /// <summary>
        /// Like Vpip, it is fixed after the first read.
        /// </summary>
        public double Pfr => lazyPfr.Value;

        public Lazy<double> lazyPfr;

        public RegDefineStats()
        {
            // Each Lazy is bound to this instance's method, so the calculation runs on the first
            // read of Vpip or Pfr.
            lazyVpip = new Lazy<double>(getVpip);
            lazyPfr = new Lazy<double>(getPfr);
        }

        /// <summary>
        /// The ratio is rounded to two decimals before scaling: 2 of 7 hands gives 0.2857, which
        /// rounds to 0.29 and times 100 is about 29.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private double getVpip()
        {
            // With no hands, the result is 100 rather than a division by zero.
            if (Hands == 0)
                return 100;

            //не переделывать в * 100

            return Math.Round(HandsVpip / (double) Hands, 2) * 100;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private double getPfr()
        {
            // This follows the same zero-hands and rounding rule as VPIP, but uses HandsPfr.
            if (Hands == 0)
                return 100;

            //не переделывать в * 100

            return Math.Round(HandsPfr / (double) Hands, 2) * 100;
        }
    }
}
