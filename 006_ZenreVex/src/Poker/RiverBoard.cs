/*
 * Thirty-four single-bit flags from bit 0 to bit 33 describe a board in one mask; values combine
 * with | and are tested with &. The ulong base is needed, since FourCardInRowWith1Gap and
 * FourCardsInARow lie above bit 31.
 */
using System;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Board texture flags set by BoardToMaskConverter; 0 means no board. HighCard72, SecondCard72 ...
    /// are the bucket of ranks 7 and lower.
    /// </summary>
    [Flags]
    public enum RiverBoard : ulong
    {
        xxyyz = 1uL << 0,
        xxxyz = 1uL << 1,
        xxxyy = 1uL << 2,
        xxxxy = 1uL << 3,
        RiverIsOvercard = 1uL << 4,
        RiverCardA = 1uL << 5,
        RiverCardK = 1uL << 6,
        RiverCardQ = 1uL << 7,
        RiverCardJ = 1uL << 8,
        RiverCardT = 1uL << 9,
        RiverCard9 = 1uL << 10,
        RiverCard8 = 1uL << 11,
        RiverCard72 = 1uL << 12,
        HighCardA = 1uL << 13,
        HighCardK = 1uL << 14,
        HighCardQ = 1uL << 15,
        HighCardJ = 1uL << 16,
        HighCardT = 1uL << 17,
        HighCard9 = 1uL << 18,
        HighCard8 = 1uL << 19,
        HighCard72 = 1uL << 20,
        /// <summary>
        /// The second-card buckets start at K; there is no SecondCardA flag.
        /// </summary>
        SecondCardK = 1uL << 21,
        SecondCardQ = 1uL << 22,
        SecondCardJ = 1uL << 23,
        SecondCardT = 1uL << 24,
        SecondCard9 = 1uL << 25,
        SecondCard8 = 1uL << 26,
        SecondCard72 = 1uL << 27,
        FiveFlushCardOnBoard = 1uL << 28,
        FourFlushCardsOnBoard = 1uL << 29,
        ThirdCardToFlush = 1uL << 30,
        StraightOnBoard = 1uL << 31,
        FourCardInRowWith1Gap = 1uL << 32,
        FourCardsInARow = 1uL << 33
    }
}
