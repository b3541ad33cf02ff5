using System.Linq;
using System.Runtime.CompilerServices;
using JalriVo;
using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// The decrypted body of a Cmd_SCGameRoomStateChange packet: the table's state at one moment
    /// of a hand.
    /// </summary>
    [ProtoContract]
    public class SCGameRoomStateChange : ILiveData
    {
        [ProtoMember(1)]
        public HandStateInfo HandStateInfo { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// The user whose connection carried the message (the hero), taken from the SCPacket.
        /// </summary>
        public long Uuid { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public long GameNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.HandStateInfo.FullGameNumber; }
        }

        public bool IsStartingHandData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.HandStateInfo.HandState == HandStates.ROOM_GAME_STATE_GameStart; }
        }
    }

    public static class SCGameRoomStateChangeExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PMPlayerHandStateInfo FindBigBlindPlayer(this SCGameRoomStateChange stateChange)
        {
            return stateChange.FindPlayerByRole(UserGameRoles.USER_GAME_ROLE_BIG_BLIND);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PMPlayerHandStateInfo FindSmallBlindPlayer(this SCGameRoomStateChange stateChange)
        {
            return stateChange.FindPlayerByRole(UserGameRoles.USER_GAME_ROLE_SMALL_BLIND);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PMPlayerHandStateInfo FindStraddlePlayer(this SCGameRoomStateChange stateChange)
        {
            return stateChange.FindPlayerByRole(UserGameRoles.USER_GAME_ROLE_STRADDLE);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static PMPlayerHandStateInfo FindPlayerByRole(this SCGameRoomStateChange stateChange, UserGameRoles role)
        {
            return stateChange.HandStateInfo.PlayerHandStateInfos.FirstOrDefault(x => x.EGameRoles == role);
        }
    }
}
