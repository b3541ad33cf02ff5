using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// Editor for one expression stat.
    /// </summary>
    public class ExpressionStatViewModel : MultiEntityViewModel<ExpressionStat>
    {
        public ExpressionStatViewModel(ExpressionStat model)
            : base(model)
        {
        }
    }
}
