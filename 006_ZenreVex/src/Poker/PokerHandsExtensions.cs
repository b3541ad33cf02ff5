/*
 * Compares PokerHands values by their underlying integers, so which hand counts as lower depends
 * only on the numeric order of the enum members.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
    public static class PokerHandsExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool LessThen(this PokerHands hand, PokerHands handToCompare)
        {
            return (int)hand < (int)handToCompare;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool MoreOrEqualThen(this PokerHands hand, PokerHands handToCompare)
        {
            return (int)hand >= (int)handToCompare;
        }
    }
}
