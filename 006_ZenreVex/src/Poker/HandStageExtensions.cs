/*
 * Names the betting stage of a hand for display: Preflop keeps its name, and every other HandStage
 * value, including undefined ones, becomes "Postflop" without throwing.
 */
namespace ZenreVex.Poker
{
    using JetBrains.Annotations;
    using System.Runtime.CompilerServices;

    public static class HandStageExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [NotNull]
        public static string ToAbbr(this HandStage stage)
        {
            switch (stage)
            {
                case HandStage.Preflop:
                    return "Preflop";
                default:
                    return "Postflop";
            }
        }
    }
}
