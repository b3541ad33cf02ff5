using System.Linq;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView.HandList
{
    /// <summary>
    /// In each hand, the first of the given players (a player or the players of an alias) who
    /// sat in it.
    /// </summary>
    public class FirstHitePlayerProvider : IFocusedPlayerProvider
    {
        private readonly IPlayersProvider _players;

        public FirstHitePlayerProvider(IPlayersProvider players)
        {
            _players = players;
        }

        public NicknameRoom GetFocusedPlayer(Hand hand)
        {
            return _players.GetPlayers().FirstOrDefault(x => hand.FindPlayer(x.Nickname) != null);
        }
    }
}
