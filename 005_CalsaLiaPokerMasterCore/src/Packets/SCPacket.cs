using System.Runtime.CompilerServices;
using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// The body of one framed packet (after the 5-byte marker and length header): which command it
    /// carries, for which user, and the command's encrypted body.
    /// </summary>
    [ProtoContract]
    public class SCPacket
    {
        [ProtoMember(1)]
        public TEXAS_CMD ECmd { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(2)]
        public long Uuid { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Encrypted with the session's key; IPokerMasterBodyDecryptor opens it.
        /// </summary>
        [ProtoMember(3)]
        public byte[] Body { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }
}
