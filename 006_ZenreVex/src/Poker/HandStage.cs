/*
 * Splits a hand into preflop and everything after the flop.
 */
namespace ZenreVex.Poker
{
    public enum HandStage
    {
        Preflop,
        Postflop
    }
}
