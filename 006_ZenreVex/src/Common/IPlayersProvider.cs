using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    /// <summary>
    /// Gives the players (nickname and room) whose statistics a view shows.
    /// </summary>
    public interface IPlayersProvider
    {
        IEnumerable<NicknameRoom> GetPlayers();
    }
}
