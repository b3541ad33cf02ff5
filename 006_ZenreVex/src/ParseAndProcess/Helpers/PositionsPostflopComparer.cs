/*
 * Orders positions for postflop play by giving each position an action-turn rank and comparing the
 * ranks. The heads-up blinds are ranked separately from larger tables.
 */
using ZenreVex.Poker;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public class PositionsPostflopComparer : IComparer<Positions>
    {
        private readonly int _playersCount;

        public PositionsPostflopComparer(int playersCount)
        {
            _playersCount = playersCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Compare(Positions x, Positions y)
        {
            if (x == y)
            {
                return 0;
            }

            // Ranks sort in descending order: when x's rank is lower or equal, the method returns
            // 1 and x goes after y. For example, with six players SB (4096) comes before BB
            // (2048).
            if (GetActionTurn(x) <= GetActionTurn(y))
            {
                return 1;
            }

            return -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetActionTurn(Positions a)
        {
            // With two players, BB (rank 1) sorts before SB (rank 0).
            if (_playersCount == 2)
            {
                if (a == Positions.SB)
                {
                    return 0;
                }

                if (a == Positions.BB)
                {
                    return 1;
                }
            }

            // Fixed large ranks put SB, then BB, then Straddle ahead of any position whose enum
            // value is lower.
            if (a == Positions.SB)
            {
                return 4096;
            }

            if (a == Positions.BB)
            {
                return 2048;
            }

            if (a == Positions.Straddle)
            {
                return 1024;
            }

            return (int)a;
        }
    }
}
