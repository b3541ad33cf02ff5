using Common;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Has no members of its own; all behaviour comes from MarkupConverter.
    /// </summary>
    public class ExpressionStatToDescriptionViewModel : MarkupConverter
    {
    }
}
