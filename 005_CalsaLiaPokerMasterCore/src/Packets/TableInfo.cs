/*
 * Defines the table description exchanged as a protobuf message, with each property tied to a
 * fixed field number, and also serialized to JSON through Newtonsoft.Json. The JsonIgnore
 * attributes split the members into two groups: every tagged property travels in the protobuf
 * payload, but only the untagged-by-JsonIgnore ones, plus the computed IsStarted, appear in JSON.
 * Apart from IsStarted, no member has logic, so reading or writing one never affects another.
 */
using ProtoBuf;
using Newtonsoft.Json;

namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// A plain data holder: protobuf-net fills it by matching incoming field numbers to the
    /// ProtoMember tags, so properties can be listed in any order here.
    /// </summary>
    [ProtoContract]
    public class TableInfo
    {
        /// <summary>
        /// Field numbers 1 through 38 are each used once; changing a number or reusing one for
        /// another property makes this class misread data from peers that still encode with the old
        /// numbers.
        /// </summary>
        [ProtoMember(1)]
        public long TableId
        {
            get;
            set;
        }

        [ProtoMember(2)]
        public string StrRoomName
        {
            get;
            set;
        }

        /// <summary>
        /// Excluded from JSON only; the nested UserInfo is still encoded as protobuf field 3, so
        /// JSON consumers never see the creator.
        /// </summary>
        [JsonIgnore]
        [ProtoMember(3)]
        public UserInfo StCreateUserInfo
        {
            get;
            set;
        }

        [JsonIgnore]
        [ProtoMember(4)]
        public int BPrivateRoom
        {
            get;
            set;
        }

        [ProtoMember(5)]
        public long SmallBlind
        {
            get;
            set;
        }

        [ProtoMember(6)]
        public long BigBlind
        {
            get;
            set;
        }

        [JsonIgnore]
        [ProtoMember(7)]
        public long LBuyIn
        {
            get;
            set;
        }

        [JsonIgnore]
        [ProtoMember(8)]
        public int BBuyIn
        {
            get;
            set;
        }

        [ProtoMember(9)]
        public long LCreateTime
        {
            get;
            set;
        }

        [ProtoMember(10)]
        public long LDuration
        {
            get;
            set;
        }

        [JsonIgnore]
        [ProtoMember(11)]
        public long LChatRoomID
        {
            get;
            set;
        }

        /// <summary>
        /// Kept as an int on the wire; IsStarted reads it as a flag, and callers that need a bool
        /// should use that instead of comparing it themselves.
        /// </summary>
        [ProtoMember(12)]
        public int BStarted
        {
            get;
            set;
        }

        /// <summary>
        /// Has no ProtoMember tag, so protobuf-net neither writes nor reads it, while Newtonsoft
        /// serializes it as a public getter; JSON therefore carries both BStarted and this derived
        /// value.
        /// </summary>
        public bool IsStarted
        {
            get
            {
                bool result;
                // Any positive value counts as started: BStarted 1 or 5 gives true, while 0 or -1
                // gives false.
                if (BStarted > 0)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
                return result;
            }
        }

        [ProtoMember(13)]
        public int IGameRoomUserNums
        {
            get;
            set;
        }

        [JsonIgnore]
        [ProtoMember(14)]
        public string SFromMsg
        {
            get;
            set;
        }

        /// <summary>
        /// protobuf-net encodes enum properties by their integer values, so renumbering
        /// CREATE_ROOM_TYPE members changes how stored or received values are read.
        /// </summary>
        [ProtoMember(15)]
        [JsonIgnore]
        public CREATE_ROOM_TYPE ECreateRoomType
        {
            get;
            set;
        }

        [JsonIgnore]
        [ProtoMember(16)]
        public GAME_ROOM_SENIOR_TYPE EGameRoomSeniorType
        {
            get;
            set;
        }

        [ProtoMember(17)]
        [JsonIgnore]
        public int IMaxBuyinRatio
        {
            get;
            set;
        }

        [JsonIgnore]
        [ProtoMember(18)]
        public int IMinBuyinRatio
        {
            get;
            set;
        }

        [JsonIgnore]
        [ProtoMember(19)]
        public int BBuyinControl
        {
            get;
            set;
        }

        [ProtoMember(20)]
        [JsonIgnore]
        public int BGamePause
        {
            get;
            set;
        }

        [JsonIgnore]
        [ProtoMember(21)]
        public long LGamePauseTime
        {
            get;
            set;
        }

        [ProtoMember(22)]
        public int TableSize
        {
            get;
            set;
        }

        [ProtoMember(23)]
        public int Ante
        {
            get;
            set;
        }

        [JsonIgnore]
        [ProtoMember(24)]
        public int BInsurance
        {
            get;
            set;
        }

        [ProtoMember(25)]
        [JsonIgnore]
        public int BInGame
        {
            get;
            set;
        }

        /// <summary>
        /// Included in both formats; without a string enum converter Newtonsoft writes this as its
        /// numeric value as well.
        /// </summary>
        [ProtoMember(26)]
        public GameTypes GameType
        {
            get;
            set;
        }

        [ProtoMember(27)]
        public long LStartTime
        {
            get;
            set;
        }

        [JsonIgnore]
        [ProtoMember(28)]
        public int BIPLimit
        {
            get;
            set;
        }

        [ProtoMember(29)]
        public int BGPSLimit
        {
            get;
            set;
        }

        [ProtoMember(30)]
        [JsonIgnore]
        public long LLeagueID
        {
            get;
            set;
        }

        [JsonIgnore]
        [ProtoMember(31)]
        public string SLeagueName
        {
            get;
            set;
        }

        [JsonIgnore]
        [ProtoMember(32)]
        public string SFromClubName
        {
            get;
            set;
        }

        [ProtoMember(33)]
        [JsonIgnore]
        public string SFromClubUrl
        {
            get;
            set;
        }

        [JsonIgnore]
        [ProtoMember(34)]
        public int IThinkingInterval
        {
            get;
            set;
        }

        [ProtoMember(35)]
        public int Straddle
        {
            get;
            set;
        }

        [JsonIgnore]
        [ProtoMember(36)]
        public string SFromClubCreatorName
        {
            get;
            set;
        }

        [JsonIgnore]
        [ProtoMember(37)]
        public int ITableIndex
        {
            get;
            set;
        }

        /// <summary>
        /// The highest tag in use is 38, so any new property must take an unused number rather than
        /// fill a gap that older messages might already use.
        /// </summary>
        [JsonIgnore]
        [ProtoMember(38)]
        public long LFromClubCreatorNameUuid
        {
            get;
            set;
        }

    }
}
