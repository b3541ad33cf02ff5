/*
 * Offset moves a 1-based seat number back by offset and wraps it once into 1..tableSize; seat 2,
 * size 6, offset 3 gives 5.
 */
using ZenreVex;

namespace ZenreVex.Hud.Helpers
{
    public static class SeatNmbHelper
    {
        public static int Offset(this int initialSeatNmb, int tableSize, int offset)
        {
            var result = initialSeatNmb - offset;
            if (result > tableSize)
            {
                result -= tableSize;
            }
            else if (result <= 0)
            {
                result += tableSize;
            }
            return result;
        }
    }
}
