using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// A text box that opens no context menu (not even the default cut/copy/paste one).
    /// </summary>
    public class TextBoxNoMenu : TextBox
    {
        public TextBoxNoMenu()
        {
            ContextMenuOpening += (sender, e) => e.Handled = true;
        }
    }
}
