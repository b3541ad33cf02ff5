using System.Linq;
using System.Runtime.CompilerServices;
using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// Who won what at the end of a hand, one entry per pot.
    /// </summary>
    [ProtoContract]
    public class GameResultInfo
    {
        [ProtoMember(1)]
        public GamePotResultInfo[] StGamePotResultInfo { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }

    /// <summary>
    /// One pot: the winners and, at the same index, what each of them won.
    /// </summary>
    [ProtoContract]
    public class GamePotResultInfo
    {
        [ProtoMember(1)]
        public UserInfo[] StUserWiner { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(2)]
        public long[] LUserPots { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// True when the other entry names the same winners with the same amounts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDuplicate(GamePotResultInfo other)
        {
            return other != null &&
                   this.StUserWiner.Select(x => x.Uuid).SequenceEqual(other.StUserWiner.Select(x => x.Uuid)) &&
                   this.LUserPots.SequenceEqual(other.LUserPots);
        }
    }

    [ProtoContract]
    public class SNGGameRoomBaseInfo
    {
    }

    [ProtoContract]
    public class InsuranceUserInfo
    {
    }
}
