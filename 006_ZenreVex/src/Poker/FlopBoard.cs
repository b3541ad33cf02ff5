/*
 * Bit flags for a flop's texture in one ulong: rank buckets for the highest, second and third
 * card, then pairing, suit and connectedness flags. Several flags can be combined into one mask.
 */
using System;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Board texture flags set by BoardToMaskConverter; 0 means no board. HighCard72, SecondCard72 ...
    /// are the bucket of ranks 7 and lower.
    /// </summary>
    [Flags]
    public enum FlopBoard : ulong
    {
        /// <summary>
        /// High-card buckets run from A down to the 7-and-lower bucket. There is no SecondCardA,
        /// and the ThirdCard buckets start at Q.
        /// </summary>
        HighCardA = 1uL << 0,
        HighCardK = 1uL << 1,
        HighCardQ = 1uL << 2,
        HighCardJ = 1uL << 3,
        HighCardT = 1uL << 4,
        HighCard9 = 1uL << 5,
        HighCard8 = 1uL << 6,
        HighCard72 = 1uL << 7,
        SecondCardK = 1uL << 8,
        SecondCardQ = 1uL << 9,
        SecondCardJ = 1uL << 10,
        SecondCardT = 1uL << 11,
        SecondCard9 = 1uL << 12,
        SecondCard8 = 1uL << 13,
        SecondCard72 = 1uL << 14,
        ThirdCardQ = 1uL << 15,
        ThirdCardJ = 1uL << 16,
        ThirdCardT = 1uL << 17,
        ThirdCard9 = 1uL << 18,
        ThirdCard8 = 1uL << 19,
        ThirdCard72 = 1uL << 20,
        /// <summary>
        /// Bits 21 to 31 are board-shape flags. Bit 31 is the highest in use, so the upper half of
        /// the ulong stays free.
        /// </summary>
        ThreeOnBoard = 1uL << 21,
        BoardPairedBelowThirdCard = 1uL << 22,
        BoardPairedAboveThirdCard = 1uL << 23,
        AllThreeCardsOfOneSuit = 1uL << 24,
        ExactlyTwoCardsOfOneSuit = 1uL << 25,
        AllThreeCardsOfDifferrentSuit = 1uL << 26,
        AllThreeCardsInARow = 1uL << 27,
        CardsAreInARow1Gap = 1uL << 28,
        CardsAreInARow2Gap = 1uL << 29,
        AnyTwoCardsAreConnected = 1uL << 30,
        TwoCardsAreGapped = 1uL << 31
    }
}
