// STAND-IN: the engine that reads a player's live table state (street, folds, preflop actions) out of a
// hand is not in this tree. This plain stand-in gives each player only who they are and the display
// filters they hit; every state flag stays at its default.
namespace ZenreVex.Hud
{
    using System.Collections.Generic;
    using ZenreVex.DataModel;
    using ZenreVex.ParseAndProcess;

    public static class PlayerDynamicDisplayDataHelper
    {
        public static PlayerDynamicDisplayData GetData(Hand hand, PlayerInHand player, List<int> hitedDisplayFiltersIds)
        {
            return new PlayerDynamicDisplayData
            {
                Player = player.ToNicknameRoom(hand.Room),
                HitedDisplayFiltersIds = new HashSet<int>(hitedDisplayFiltersIds ?? new List<int>())
            };
        }
    }
}
