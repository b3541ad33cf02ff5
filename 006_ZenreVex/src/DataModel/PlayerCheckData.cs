using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// How one player of a hand hit the filters that statistics are built from, keyed by filter
    /// id, and what the player won in the hand.
    /// </summary>
    public class PlayerCheckData
    {
        public NicknameRoom Player;

        public Dictionary<int, CheckFilterData> FilterDatas = new Dictionary<int, CheckFilterData>();

        public double AmountWon;
    }
}
