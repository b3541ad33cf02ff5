/*
 * Callbacks for moving to the previous or next hand in a list.
 */
using ZenreVex.Model;

namespace ZenreVex.Replayer
{
    public interface IReplayerHandListNavigationObserver
    {
        void OnPreviousHand();

        void OnNextHand();
    }
}
