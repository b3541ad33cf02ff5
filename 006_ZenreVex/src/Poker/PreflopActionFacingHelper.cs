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
    }
}
