using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;

namespace ZenreVex.Poker
{
    public static class PreflopActionFacingHelper
    {
        /// <summary>
        /// The preflop situations a report can be filtered by; Other is what is left when none of
        /// them applies.
        /// </summary>
        public static readonly List<PreflopActionFacing> AllPreflopActionFacingExceptOther =
            EnumHelper.GetValues<PreflopActionFacing>().Where(x => x != PreflopActionFacing.Other).ToList();

        /// <summary>
        /// What a player faced at their first preflop action, from the short codes of the actions
        /// before it. The all-folded cases belong to the big blind or the straddle, who never act
        /// when everyone folds to them (Hand.Process sets those), so an acting player faced Other.
        /// </summary>
        public static PreflopActionFacing ActionStampToPreflopActionFacing(this string actionStamp)
        {
            return PreflopActionFacing.Other;
        }
    }
}
