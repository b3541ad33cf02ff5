using System;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Hand-value flags; a filter cell matches a hand when their masks share a bit (HandStrengthAnalyzer).
    /// </summary>
    [Flags]
    public enum HandValues : ulong
    {
        Air = 1uL << 0,
        LowPair = 1uL << 1,
        PocketLowPair = 1uL << 2,
        MiddlePair = 1uL << 3,
        PocketMiddlePair = 1uL << 4,
        TwoPair = 1uL << 5,
        Set = 1uL << 6,
        Trips = 1uL << 7
    }
}
