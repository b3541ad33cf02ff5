using System;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// The 2.0 hand values: TwoPairOrTrips later became TwoPair, Set and Trips.
    /// </summary>
    [Flags]
    public enum HandValues : ulong
    {
        Air = 1uL << 0,
        LowPair = 1uL << 1,
        PocketLowPair = 1uL << 2,
        MiddlePair = 1uL << 3,
        PocketMiddlePair = 1uL << 4,
        TwoPairOrTrips = 1uL << 5
    }

    /// <summary>
    /// The 2.0 flop board: some old flags covered several card ranks (HighCardQJ, HighCardT8, ...).
    /// </summary>
    [Flags]
    public enum FlopBoard : ulong
    {
        HighCardA = 1uL << 0,
        HighCardK = 1uL << 1,
        HighCardQJ = 1uL << 2,
        HighCardT8 = 1uL << 3,
        HighCard98 = 1uL << 4,
        HighCard72 = 1uL << 5,
        SecondCardK = 1uL << 6,
        SecondCardQJ = 1uL << 7,
        SecondCardT8 = 1uL << 8,
        SecondCard98 = 1uL << 9,
        SecondCard72 = 1uL << 10,
        ThirdCardQJ = 1uL << 11,
        ThirdCardT8 = 1uL << 12,
        ThirdCard72 = 1uL << 13,
        ThreeOnBoard = 1uL << 14,
        BoardPairedBelowThirdCard = 1uL << 15,
        BoardPairedAboveThirdCard = 1uL << 16,
        AllThreeCardsOfOneSuit = 1uL << 17,
        ExactlyTwoCardsOfOneSuit = 1uL << 18,
        AllThreeCardsOfDifferrentSuit = 1uL << 19,
        AllThreeCardsInARow = 1uL << 20,
        CardsAreInARow1Gap = 1uL << 21,
        CardsAreInARow2Gap = 1uL << 22,
        AnyTwoCardsAreConnected = 1uL << 23,
        TwoCardsAreGapped = 1uL << 24
    }

    /// <summary>
    /// The 2.0 turn board: A, KJ and TLower were the high card flags.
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
        A = 1uL << 13,
        KJ = 1uL << 14,
        TLower = 1uL << 15,
        SecondCardK = 1uL << 16,
        SecondCardQ = 1uL << 17,
        SecondCardJ = 1uL << 18,
        SecondCardT = 1uL << 19,
        SecondCard9 = 1uL << 20,
        SecondCard8 = 1uL << 21,
        SecondCard72 = 1uL << 22,
        AllFourCardsOfOneSuit = 1uL << 23,
        TurnIsTheThirdCardOfSuit = 1uL << 24,
        FourDifferentSuitOnBoard = 1uL << 25,
        AllFourCardsInRow = 1uL << 26,
        AtLeast2CardsWith1Gap = 1uL << 27,
        AllFourCardsInRowWithGap = 1uL << 28
    }

    /// <summary>
    /// The 2.0 river board: A, KJ and TLower were the high card flags.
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
        A = 1uL << 13,
        KJ = 1uL << 14,
        TLower = 1uL << 15,
        SecondCardK = 1uL << 16,
        SecondCardQ = 1uL << 17,
        SecondCardJ = 1uL << 18,
        SecondCardT = 1uL << 19,
        SecondCard9 = 1uL << 20,
        SecondCard8 = 1uL << 21,
        SecondCard72 = 1uL << 22,
        FiveFlushCardOnBoard = 1uL << 23,
        FourFlushCardsOnBoard = 1uL << 24,
        ThirdCardToFlush = 1uL << 25,
        StraightOnBoard = 1uL << 26,
        FourCardInRowWith1Gap = 1uL << 27,
        FourCardsInARow = 1uL << 28
    }
}
