/*
 * Tells whether a next or previous hand can be reached from the list.
 */
namespace ZenreVex.Replayer
{
    public interface IReplayerHandListNavigationStateProvider
    {
        bool IsNextHandAvailable { get; }
        bool IsPreviousHandAvailable { get; }
    }
}
