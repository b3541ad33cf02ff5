using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The grid that holds the editor's cells of a stats table; a cell whose span changes has it
    /// redrawn.
    /// </summary>
    public class StatsTableGrid : Grid
    {
    }
}
