namespace ZenreVex.Database
{
    /// <summary>
    /// Cache of the badges that cells show; looked up through Workflow by the badge cells.
    /// </summary>
    public class BadgesCache
    {
    }
}
