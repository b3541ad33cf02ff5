using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// A button whose content is an icon; its look comes from the style it is given.
    /// </summary>
    public class ImageIcon : Button
    {
    }
}
