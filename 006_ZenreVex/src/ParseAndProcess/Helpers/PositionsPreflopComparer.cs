/*
 * Orders positions for preflop play. Straddle always sorts last, and any other two positions sort
 * by enum value, higher first.
 */
using ZenreVex.Poker;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public class PositionsPreflopComparer : IComparer<Positions>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Compare(Positions x, Positions y)
        {
            if (x == y)
            {
                return 0;
            }

            if (x == Positions.Straddle)
            {
                return 1;
            }

            if (y == Positions.Straddle)
            {
                return -1;
            }

            // For example, with positions valued 3 and 1, this returns -1, so 3 sorts before 1.
            if (x > y)
            {
                return -1;
            }

            return 1;
        }
    }
}
