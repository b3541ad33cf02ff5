/*
 * Steal-defence stats: fold, call or raise from the big or small blind against the button.
 */
namespace ZenreVex.Model
{
    public enum RequiredStats
    {
        FoldToStealBBvsBTN,
        FoldToStealSBvsBTN,
        CallToStealBBvsBTN,
        CallToStealSBvsBTN,
        RaiseToStealBBvsBTN,
        RaiseToStealSBvsBTN
    }
}
