/*
 * Maps each supported RequiredStats value to a StatBuilder chain that describes it. All six cases
 * share the same setup: a villain raise that is the first non-fold action, made from the button.
 * They differ only in the player's response (fold, call or raise) and in whether the player is in
 * the big or small blind. Any other RequiredStats value throws.
 */
#region

using System;
using System.Runtime.CompilerServices;

#endregion

namespace ZenreVex.Model
{
    public class RequiredStatsBuilder
    {
        #region Public methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StatBuilder Build(RequiredStats stat)
        {
            // Each case returns straight from its chain, so there is no fall-through between cases
            // and no shared state after the switch.
            switch (stat)
            {
                // Worked case: FoldToStealBBvsBTN means the villain raises from BTN as the first
                // non-fold action and the player then folds from BB; the SB variant swaps only the
                // final position.
                case RequiredStats.FoldToStealBBvsBTN:
                    return StatBuilder.Create(null)
                                .VillainRaises
                                .FirstNonFoldAction
                                .FromBTN
                                .PlayerFolds.FromBB;
                case RequiredStats.FoldToStealSBvsBTN:
                    return StatBuilder.Create(null)
                                .VillainRaises
                                .FirstNonFoldAction
                                .FromBTN
                                .PlayerFolds.FromSB;
                // The call variants keep the same villain part and swap PlayerFolds for
                // PlayerCalls.
                case RequiredStats.CallToStealBBvsBTN:
                    return StatBuilder.Create(null)
                                .VillainRaises
                                .FirstNonFoldAction
                                .FromBTN
                                .PlayerCalls.FromBB;
                case RequiredStats.CallToStealSBvsBTN:
                    return StatBuilder.Create(null)
                                .VillainRaises
                                .FirstNonFoldAction
                                .FromBTN
                                .PlayerCalls.FromSB;
                // The raise variants keep the same villain part and use PlayerRaises instead.
                case RequiredStats.RaiseToStealBBvsBTN:
                    return StatBuilder.Create(null)
                                .VillainRaises
                                .FirstNonFoldAction
                                .FromBTN
                                .PlayerRaises.FromBB;
                case RequiredStats.RaiseToStealSBvsBTN:
                    return StatBuilder.Create(null)
                                .VillainRaises
                                .FirstNonFoldAction
                                .FromBTN
                                .PlayerRaises.FromSB;
            }

            // Reached for every enum value without a case above, and also for any integer cast
            // into RequiredStats outside the defined values.
            throw new NotImplementedException($"Building required stat {stat} is not implemented");
        }

        #endregion
    }
}
