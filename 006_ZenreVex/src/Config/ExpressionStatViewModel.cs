/*
 * Edits one ExpressionStat. The shared entity fields go through MultiEntityViewModel, and the
 * expression gets its own StatisticalExpressionViewModel.
 */
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// Editor for one expression stat: its name, description and expression.
    /// </summary>
    public class ExpressionStatViewModel : MultiEntityViewModel<ExpressionStat>
    {
        public ExpressionStatViewModel(ExpressionStat model)
            : base(model)
        {
        }

        public StatisticalExpressionViewModel Expression { get; private set; }

        public override void SetModel(ExpressionStat model)
        {
            // The base runs first, then Expression is rebuilt from the model's expression with
            // startLevel set to true.
            base.SetModel(model);
            Expression = new StatisticalExpressionViewModel(model.Expression, startLevel: true);
        }

        public override ExpressionStat GetModel(ExpressionStat model)
        {
            base.GetModel(model);
            // Written after the base has filled its part, so the returned model has both.
            model.Expression = Expression.GetModel();
            return model;
        }
    }
}
