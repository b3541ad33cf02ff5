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
        Trips = 1uL << 7,
        // The pair types and made hands that PairEvaluate and PokerHandEvaluator tell apart, so
        // every known hand has a value (HandValueEvaluator); an all-zero mask means unknown cards.
        OverPair = 1uL << 8,
        TopPair = 1uL << 9,
        Straight = 1uL << 10,
        Flush = 1uL << 11,
        FullHouse = 1uL << 12,
        Quads = 1uL << 13,
        StraightFlush = 1uL << 14
    }
}
