namespace ZenreVex.DataView
{
    /// <summary>
    /// The list of hands a replayer opened from a hand view can move through.
    /// </summary>
    public interface IReplayerHandListProvider
    {
    }
}
