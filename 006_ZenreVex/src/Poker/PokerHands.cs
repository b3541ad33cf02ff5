namespace ZenreVex.Poker
{
    /// <summary>
    /// Hand ranks from lowest to highest; PokerHandsExtensions compares them by number.
    /// </summary>
    public enum PokerHands
    {
        HighCard,
        Pair,
        TwoPairs,
        Trips,
        Straight,
        Flush,
        FullHouse,
        Quads,
        StraightFlush
    }
}
