/*
 * Holds a user profile record that is encoded as a protobuf message, with each of its 28 stored
 * properties bound to a fixed field number from 1 to 28. The same class is written as JSON through
 * Newtonsoft, where most properties are excluded, so JSON carries only Uuid, StrNick, SShowID and
 * the computed Nickname. Nickname and ToString only read the stored properties and hold no state
 * of their own, so they need no setup order beyond assigning SShowID, StrNick and Uuid.
 */
using Newtonsoft.Json;
using ProtoBuf;
using System.Runtime.CompilerServices;

namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// Only properties marked ProtoMember are encoded, so Nickname is left out of the binary form.
    /// </summary>
    [ProtoContract]
    public class UserInfo
    {
        /// <summary>
        /// The field numbers are the wire identity of each value: renumbering or reusing one makes
        /// data encoded with the old numbering decode into the wrong property.
        /// </summary>
        [ProtoMember(1)]
        public long Uuid { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// JsonIgnore on this and most of the later properties keeps them out of Newtonsoft output
        /// while protobuf still carries them.
        /// </summary>
        [JsonIgnore]
        [ProtoMember(2)]
        public ID_TYPE EType { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [JsonIgnore]
        [ProtoMember(3)]
        public string StrID { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [JsonIgnore]
        [ProtoMember(4)]
        public string StrCover { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(5)]
        public string StrNick { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [JsonIgnore]
        [ProtoMember(6)]
        public string StrPhoneNumber { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [JsonIgnore]
        [ProtoMember(7)]
        public VIP_TYPE EVipType { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [JsonIgnore]
        [ProtoMember(8)]
        public int IGender { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [JsonIgnore]
        [ProtoMember(9)]
        public long LLoginTime { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [JsonIgnore]
        [ProtoMember(10)]
        public string StrDesc { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Both of these are 64-bit values, so their field types must stay long on both sides for
        /// values to decode unchanged.
        /// </summary>
        [JsonIgnore]
        [ProtoMember(11)]
        public long LCoin { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [JsonIgnore]
        [ProtoMember(12)]
        public long LPopularity { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [JsonIgnore]
        [ProtoMember(13)]
        public int ILevel { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [JsonIgnore]
        [ProtoMember(14)]
        public int IExperience { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [JsonIgnore]
        [ProtoMember(15)]
        public long LVIPLimitTime { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [JsonIgnore]
        [ProtoMember(16)]
        public int IMute { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [JsonIgnore]
        [ProtoMember(17)]
        public int IVibrate { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [JsonIgnore]
        [ProtoMember(18)]
        public string StrSmallCover { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// The string arrays have no initializer, so they stay null until they are set or decoded.
        /// </summary>
        [JsonIgnore]
        [ProtoMember(19)]
        public string[] SSmallAlbums { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [JsonIgnore]
        [ProtoMember(20)]
        public string[] SBigAlbums { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Kept apart from LCoin and LPopularity; nothing in this class keeps the two sets of
        /// values in step.
        /// </summary>
        [JsonIgnore]
        [ProtoMember(21)]
        public long LAndroidCoin { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [JsonIgnore]
        [ProtoMember(22)]
        public long LAndroidPopularity { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [JsonIgnore]
        [ProtoMember(23)]
        public DEVICE_TYPE EDeviceType { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [JsonIgnore]
        [ProtoMember(24)]
        public LANGUAGE_TYPE ELanguageType { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [JsonIgnore]
        [ProtoMember(25)]
        public string SCountryCode { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [JsonIgnore]
        [ProtoMember(26)]
        public string SRemark { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [JsonIgnore]
        [ProtoMember(27)]
        public int IFriendInviteMute { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Carried in both protobuf and JSON, and used as the source for Nickname and the first
        /// part of ToString.
        /// </summary>
        [ProtoMember(28)]
        public string SShowID { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Read-only alias that returns SShowID, not StrNick. It has no ProtoMember, so it is not
        /// encoded in protobuf, but without JsonIgnore it still appears in JSON output.
        /// </summary>
        public string Nickname
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SShowID;
            }
        }

        /// <summary>
        /// Writes the show ID, then the nickname and Uuid in brackets. For example, SShowID "a1",
        /// StrNick "p1" and Uuid 42 give "a1 (p1) (42))". string.Format prints any null string as
        /// empty, so it does not throw on unset names.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Format("{0} ({1}) ({2}))", SShowID, StrNick, Uuid);
        }
    }
}
