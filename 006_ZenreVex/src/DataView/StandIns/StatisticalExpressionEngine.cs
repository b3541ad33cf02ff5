// STAND-IN: evaluating a user's statistical expression (ExpressionStat values, badge conditions)
// needs the expression language and its mapping of names to stats, which the tree does not hold.
// Every expression evaluates to nothing (null), so expression cells show "--"; an expression is
// taken to depend on neither the board nor the hole cards.
using ZenreVex.DataModel;

namespace ZenreVex.Model
{
    public static class StatisticalExpressionEngine
    {
        public static object TryEvaluate(this StatisticalExpression expression, GameTypeStatData gameTypeStatData)
        {
            return null;
        }

        public static bool DependsOnBoard(this ExpressionStat expressionStat)
        {
            return false;
        }

        public static bool DependsOnHoleCardsPs(this ExpressionStat expressionStat)
        {
            return false;
        }
    }
}
