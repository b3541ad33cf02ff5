namespace ZenreVex.Replayer
{
    /// <summary>
    /// Pot odds carried by a replayed hand state to its view model; nothing reads a member of it yet.
    /// </summary>
    public class PotOdds
    {
    }
}
