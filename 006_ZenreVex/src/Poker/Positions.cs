using System;

namespace ZenreVex.Poker
{
    /// <summary>
    /// One bit per seat. The bits rise in the order in which the seats close the preflop action:
    /// the big blind lowest, the straddle highest (PositionExtensions compares and shifts them).
    /// </summary>
    [Flags]
    public enum Positions
    {
        None = 0,
        BB = 1 << 0,
        SB = 1 << 1,
        BTN = 1 << 2,
        CO = 1 << 3,
        MP2 = 1 << 4,
        MP1 = 1 << 5,
        MP = 1 << 6,
        UTG2 = 1 << 7,
        UTG1 = 1 << 8,
        UTG = 1 << 9,
        Straddle = 1 << 10,
        Any = BB | SB | BTN | CO | MP2 | MP1 | MP | UTG2 | UTG1 | UTG | Straddle
    }
}
