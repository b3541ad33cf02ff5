/*
 * Derives a small blind from a big blind, using a few fixed pairs and halving otherwise.
 */
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.ParseAndProcess
{
    public class SmallBlindHelper
    {
        /// <summary>
        /// Get small limit's small blind based on big blind
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetLimitSmallBlind(double bigBlind, Poker.Rooms room)
        {
            // Listed stakes return fixed values that are not half, e.g. 15 gives 10 and 0.05 gives
            // 0.02. The comparison is approximate, through IsAlmostEqual.
            if (bigBlind.IsAlmostEqual(15))
                return 10;
            if (bigBlind.IsAlmostEqual(3))
                return 1;
            if (bigBlind.IsAlmostEqual(0.05))
                return 0.02;
            if (bigBlind.IsAlmostEqual(0.25))
                return 0.1;
            if (bigBlind.IsAlmostEqual(5))
                return 2;
            // Any other value is halved, e.g. 2 gives 1.
            return bigBlind / 2;
        }
    }
}
