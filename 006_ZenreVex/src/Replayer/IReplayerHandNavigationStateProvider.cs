/*
 * Exposes a replayed hand's current and last street, whether stepping back or forward is possible,
 * and a StateUpdated event for listeners.
 */
using ZenreVex.Model;
using ZenreVex.Poker;
using System;

namespace ZenreVex.Replayer
{
    public interface IReplayerHandNavigationStateProvider
    {
        Streets CurrentStreet { get; }

        Streets LastStreet { get; }

        bool IsPreviousActionAvailable { get; }

        bool IsNextActionAvailable { get; }

        event Action StateUpdated;
    }
}
