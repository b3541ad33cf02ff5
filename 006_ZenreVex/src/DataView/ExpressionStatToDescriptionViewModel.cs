using Common;
using ZenreVex.Model.Inject;
using System.Windows.Controls;
using IContainer = Common.IContainer;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Has no members of its own; all behaviour comes from MarkupConverter.
    /// </summary>
    public class ExpressionStatToDescriptionViewModel : MarkupConverter
    {
    }
}
