using System.Windows.Input;

namespace ZenreVex.Common
{
    /// <summary>
    /// A view model that handles the keys pressed in its view; answers whether it used the key.
    /// </summary>
    public interface IKeyboardScope
    {
        bool OnKeyPressed(KeyEventArgs e);
    }
}
