/*
 * Adapts one NicknameRoom to IPlayersProvider. GetPlayers lazily yields that single player, null
 * included, each time it is enumerated.
 */
using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView.Controls
{
    public class SinglePlayerProvider : IPlayersProvider
    {
        private readonly NicknameRoom _player;

        public SinglePlayerProvider(NicknameRoom player)
        {
            _player = player;
        }

        public IEnumerable<NicknameRoom> GetPlayers()
        {
            yield return _player;
        }
    }
}
