namespace ZenreVex.Hud
{
    /// <summary>
    /// The provider of zoom tables that the HUD module registers in Workflow; nothing in the tree
    /// reads it yet.
    /// </summary>
    public class ZoomTablesProvider
    {
    }
}
