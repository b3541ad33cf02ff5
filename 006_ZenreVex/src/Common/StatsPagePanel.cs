using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// The panel of a popup page: each item sits at its own top-left margin, and the panel grows to
    /// hold them all.
    /// </summary>
    public class StatsPagePanel : Grid
    {
    }
}
