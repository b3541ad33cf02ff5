/*
 * Contract for reporting a pair type as a PairEvalRes.
 */
namespace ZenreVex
{
    public interface IPairEvaluate
    {
        PairEvalRes GetPairType();
    }
}
