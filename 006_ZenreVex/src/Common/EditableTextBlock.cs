using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// The text of a name shown in place (the profile name of the selection dialog). Callers only
    /// show it; editing in place is not used.
    /// </summary>
    public class EditableTextBlock : TextBlock
    {
    }
}
