using System.Xml.Serialization;
using Common;
using ZenreVex.Poker;

// ReSharper disable InconsistentNaming

namespace ZenreVex.Live
{
    // ===============================================================================================================
    /// <summary>
    /// Player that showed their cards at showdown. Represents a single player on the table.
    /// </summary>
    public class PlayerShowdownLive
    {
        /// <summary>
        /// Null PocketCards means the cards for this showdown entry were not recorded, so Player is
        /// the only field that can be relied on.
        /// </summary>
        public PlayerInfo Player;
        public IPocketCards PocketCards;
    }
    // ===============================================================================================================
}
