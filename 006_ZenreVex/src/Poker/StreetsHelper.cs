/*
 * Picks the later of two optional streets, treating a missing one as lower than any street, and
 * lists the four streets in order from preflop to river.
 */
using System;
using System.Collections.Generic;

namespace ZenreVex.Poker
{
    public class StreetsHelper
    {

        public static Streets? MaxStreet(Streets? street1, Streets? street2)
        {
            if (!street1.HasValue && !street2.HasValue)
            {
                return null;
            }
            if (street1.HasValue && !street2.HasValue)
            {
                return street1;
            }
            if (!street1.HasValue)
            { //then second can't be null
                return street2;
            }

            // Both values are present by this point, so the -1 fallbacks are not reached, and the
            // result is the street with the larger underlying integer value.
            var maxint = Math.Max((int?)street1 ?? -1, (int?)street2 ?? -1);
            if (maxint != -1)
                return (Streets)maxint;
            return null;
        }

        public static IEnumerable<Streets> EnumerateStreets()
        {
            yield return Streets.Preflop;
            yield return Streets.Flop;
            yield return Streets.Turn;
            yield return Streets.River;
        }
    }
}
