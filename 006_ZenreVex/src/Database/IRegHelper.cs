using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Tells whether a player, or a player alias, counts as a regular in a game type.
    /// </summary>
    public interface IRegHelper
    {
        bool IsReg(string nickname, Rooms room, GameTypeOption gameType);

        bool IsReg(int aliasId, GameTypeOption gameTypeOption);
    }
}
