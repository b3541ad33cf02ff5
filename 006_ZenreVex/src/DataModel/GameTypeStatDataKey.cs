/*
 * A protobuf-serializable value key that pairs a game type option id with an optional hero;
 * members 1 and 2 fix its wire order.
 */
using Common;
using ZenreVex.Model;
using ProtoBuf;
using NicknameRoom = ZenreVex.Poker.NicknameRoom;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public struct GameTypeStatDataKey
    {
        [ProtoMember(1)]
        public int GameTypeOptionId;
        [ProtoMember(2)]
        public NicknameRoom? Hero;

        public GameTypeStatDataKey(int gameTypeOptionId, NicknameRoom? hero)
        {
            GameTypeOptionId = gameTypeOptionId;
            Hero = hero;
        }
    }
}
