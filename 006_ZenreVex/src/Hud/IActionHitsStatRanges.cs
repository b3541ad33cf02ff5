namespace ZenreVex.Hud
{
    /// <summary>
    /// Tells the replayer's HUD which stat ranges an action of the replayed hand hits.
    /// </summary>
    public interface IActionHitsStatRanges
    {
    }
}
