/*
 * Returns the list it was built with, unchanged, on every GetPlayers call. The list is kept by
 * reference, so later changes to it show through.
 */
using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView.Controls
{
    /// <summary>
    /// Supplies the players of an alias.
    /// </summary>
    public class MultiplePlayerProvider : IPlayersProvider
    {
        private readonly List<NicknameRoom> _players;

        public MultiplePlayerProvider(List<NicknameRoom> players)
        {
            _players = players;
        }

        public IEnumerable<NicknameRoom> GetPlayers()
        {
            return _players;
        }
    }
}
