/*
 * Kinds of pair a hand can make, listing pocket pairs separately.
 */
namespace ZenreVex.Poker
{
    public enum PairTypes
    {
        OverPair,
        TopPair,
        PocketMiddlePair,
        MiddlePair,
        PocketLowPair,
        LowPair
    }
}
