/*
 * A player known by room and nickname, together with its base stats.
 */
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    public class Player
    {
        public Rooms Room;
        public string Nickname;
        public BaseStats BaseStats;

        public NicknameRoom NicknameRoom => Nickname.ToNicknameRoom(Room);

        public override int GetHashCode()
        {
            // The hash is delegated to a NicknameRoom built from Room and Nickname; BaseStats
            // plays no part in it.
            NicknameRoom nickRoom = new NicknameRoom();
            nickRoom.Room = Room;
            nickRoom.Nickname = Nickname;
            
            return nickRoom.GetHashCode();
        }
    }
}
