/*
 * Builds the blind structure for a limit hold'em stake from its small and big bets. The big blind
 * equals the small bet, a few stakes map to fixed small blinds, and every other stake goes to a
 * shared helper.
 */
using Common;
using ZenreVex.Common;
using System.Runtime.CompilerServices;

namespace ZenreVex.ParseAndProcess.Fluent
{
    public class LimitHoldemBlindsHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LimitHoldemBlinds GetBlinds(double bigBet, double smallBet)
        {
            // The argument order is bigBet first. With bets of 0.25/0.50, BigBetAmount is 0.50 and
            // BbAmount is 0.25.
            LimitHoldemBlinds blinds = new LimitHoldemBlinds { BigBetAmount = bigBet };
            blinds.BbAmount = smallBet;

            // These stakes have fixed small blinds that are not half the small bet; for example,
            // 0.25 gives 0.1 rather than 0.125. The checks use IsAlmostEqual rather than ==.
            if (smallBet.IsAlmostEqual(0.05))
            {
                blinds.SbAmount = 0.02;
            }
            else if (smallBet.IsAlmostEqual(0.25))
            {
                blinds.SbAmount = 0.1;
            }
            else if (smallBet.IsAlmostEqual(3))
            {
                blinds.SbAmount = 1;
            }
            else if (smallBet.IsAlmostEqual(5))
            {
                blinds.SbAmount = 2;
            }
            else if (smallBet.IsAlmostEqual(25))
            {
                blinds.SbAmount = 10;
            }
            else
            {
                // Any other stake is SmallBlindHelper's: a small bet of 15 gives a small blind of
                // 10, other ones half the small bet, e.g. a small bet of 2 gives 1.
                blinds.SbAmount = SmallBlindHelper.GetLimitSmallBlind(smallBet, Poker.Rooms.Unrecognized).RoundDeviation();
            }

            return blinds;
        }
    }

    public class LimitHoldemBlinds
    {
        public double SbAmount;
        public double BbAmount;
        public double BigBetAmount;
    }
}
