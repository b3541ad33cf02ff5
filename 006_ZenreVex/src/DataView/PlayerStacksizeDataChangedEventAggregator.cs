/*
 * Stack size change events keyed by nickname and room: subscribers register for a player, and
 * publishing turns a hand player's nickname plus the room into that key.
 */
using System;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class PlayerStacksizeDataChangedEventAggregator : PlayerDataEventAggregator<PlayerInHand>
    {
        public void Subscribe(NicknameRoom player, Action<PlayerInHand> action)
        {
            base.Subscribe(0, player, null, action);
        }

        public void OnStacksizeDataChanged(PlayerInHand playerInHand, Rooms room)
        {
            base.OnDataChanged(playerInHand.Nickname.ToNicknameRoom(room), 0, null, playerInHand);
        }
    }
}
