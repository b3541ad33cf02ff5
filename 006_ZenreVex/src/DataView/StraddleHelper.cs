/*
 * Tells whether the first player acts after the second preflop: a straddler does, otherwise the
 * lower Position value does; both players must be non-null.
 */
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class StraddleHelper
    {
        public static bool ActsLastPreflop(bool hasStraddle, PlayerInHand firstPlayer, PlayerInHand secondPlayer)
        {
            if (hasStraddle)
            {
                if (firstPlayer.PostedStraddle) return true;
                if (secondPlayer.PostedStraddle) return false;
            }

            return firstPlayer.Position < secondPlayer.Position;
        }
    }
}
