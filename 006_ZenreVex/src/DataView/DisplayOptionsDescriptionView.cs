using System.Windows.Controls;
using ZenreVex.PopupHudEditor;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Shows the description of the display options being edited (when a stat is shown).
    /// </summary>
    public class DisplayOptionsDescriptionView : ContentControl
    {
        public DisplayOptionsDescriptionView(DisplayOptionsViewModel displayOptions)
        {
            Content = displayOptions.GetModel().GetDescriptionView();
        }
    }
}
