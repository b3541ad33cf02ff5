using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView.HandList
{
    /// <summary>
    /// Hand lists about one player, whatever the hand.
    /// </summary>
    public class SingleFocusedPlayerProvider : IFocusedPlayerProvider
    {
        private readonly NicknameRoom _player;

        public SingleFocusedPlayerProvider(NicknameRoom player)
        {
            _player = player;
        }

        public NicknameRoom GetFocusedPlayer(Hand hand)
        {
            return _player;
        }
    }
}
