using System.Windows.Controls;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Shows the auto-description of a filter.
    /// </summary>
    public class AutoDescriptionView : ContentControl
    {
        public AutoDescriptionView(Filter filter, bool isExpanded)
        {
            Content = filter.GetDescriptionView(isExpanded);
        }
    }
}
