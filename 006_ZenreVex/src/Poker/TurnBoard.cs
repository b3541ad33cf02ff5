/*
 * Thirty-four single-bit flags from bit 0 to bit 33 describe a four-card board in one mask; values
 * combine with | and are tested with &. The ulong base is needed, since AtLeast2CardsWith1Gap and
 * AllFourCardsInRowWithGap lie above bit 31.
 */
using System;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Board texture flags set by BoardToMaskConverter; 0 means no board. HighCard72, SecondCard72 ...
    /// are the bucket of ranks 7 and lower.
    /// </summary>
    [Flags]
    public enum TurnBoard : ulong
    {
        xxyz = 1uL << 0,
        xxyy = 1uL << 1,
        xxxy = 1uL << 2,
        xxxx = 1uL << 3,
        TurnCardA = 1uL << 4,
        TurnCardK = 1uL << 5,
        TurnCardQ = 1uL << 6,
        TurnCardJ = 1uL << 7,
        TurnCardT = 1uL << 8,
        TurnCard9 = 1uL << 9,
        TurnCard8 = 1uL << 10,
        TurnCard72 = 1uL << 11,
        TurnIsAnOverCard = 1uL << 12,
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
        AllFourCardsOfOneSuit = 1uL << 28,
        TurnIsTheThirdCardOfSuit = 1uL << 29,
        FourDifferentSuitOnBoard = 1uL << 30,
        AllFourCardsInRow = 1uL << 31,
        AtLeast2CardsWith1Gap = 1uL << 32,
        AllFourCardsInRowWithGap = 1uL << 33
    }
}
