/*
 * Contract for evaluating draws into a DrawEvaluationResult.
 */
namespace ZenreVex
{
    public interface IDrawEvaluate
    {
        DrawEvaluationResult Evaluate();
    }
}
