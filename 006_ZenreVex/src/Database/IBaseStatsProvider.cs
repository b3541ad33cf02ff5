using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// A player's preflop counters (VPIP, PFR ...) by nickname and room; null when the player is
    /// unknown (hand plots show them beside each player).
    /// </summary>
    public interface IBaseStatsProvider
    {
        BaseStats Get(string nickname, Rooms room);
    }
}
