/*
 * Holds one seated player's state within a hand as a protobuf message. Each stored value sits
 * behind a property with a ProtoMember number, and those numbers, not the order of the
 * declarations, fix where it goes on the wire. Properties without a tag, such as LastAction,
 * IsBetting, HasKnownCards, PoketCards, IsDealer, Nickname and IsEmpty, are worked out from the
 * stored values on each read, and protobuf never carries them. Many tagged properties also carry
 * JsonIgnore, so Newtonsoft leaves them out of JSON while protobuf still carries them.
 * ToPlayerSeatInfoLive gathers these values into a seat record for a seat number and hero id given
 * by the caller.
 */
namespace CalsaLia.PokerMasterCore.Packets
{
    using Helpers;
    using JalriVo;
    using Newtonsoft.Json;
    using ProtoBuf;

    /// <summary>
    /// The 31 stored values use tags 1 through 31, one each. Changing or reusing a tag number
    /// breaks reading messages written with the old numbering.
    /// </summary>
    [ProtoContract]
    public class PMPlayerHandStateInfo
    {
        private UserInfo userInfo;
        private UserGameStates gameState;
        private UserGameRoles gameRoles;
        private long roomId;
        private long remainStacks;
        private int buyin;
        private long betAmount;
        private int[] currentHands;
        private int gameDealer;
        private int delayTotalTimes;
        private long actTime;
        private long delayLong;
        private int delayCost;
        private int delaySingleTime;
        private int showCardOne;
        private int showCardTwo;
        private long bettingId;
        private int buyinStacks;
        private int waitingBuyinConfirmation;
        private long buyinTime;
        private int sngRank;
        private int delegateFlag;
        private int waitBB;
        private int justSit;
        private int showCardThree;
        private int showCardFour;
        private int kickedInGame;
        private long buyinClubId;
        private int[] payTableCards;
        private UserGameStates previousAction;
        private int userHandId;

        [ProtoMember(1)]
        public UserInfo UserInfo
        {
            get
            {
                return this.userInfo;
            }
            set
            {
                this.userInfo = value;
            }
        }

        [ProtoMember(2)]
        public UserGameStates GameState
        {
            get
            {
                return this.gameState;
            }
            set
            {
                this.gameState = value;
            }
        }

        /// <summary>
        /// The nullable result comes from the ToAction extension on the current GameState and is
        /// recomputed on each read, so callers must handle null.
        /// </summary>
        public ActionType? LastAction
        {
            get
            {
                return this.GameState.ToAction();
            }
        }

        /// <summary>
        /// True only for the exact USER_GAME_STATE_BETTING value. Every other state, including ones
        /// reached after betting, gives false.
        /// </summary>
        public bool IsBetting
        {
            get
            {
                return this.GameState == UserGameStates.USER_GAME_STATE_BETTING;
            }
        }

        [ProtoMember(3)]
        public UserGameRoles EGameRoles
        {
            get
            {
                return this.gameRoles;
            }
            set
            {
                this.gameRoles = value;
            }
        }

        /// <summary>
        /// Protobuf carries the room id, but JsonIgnore keeps it out of JSON output.
        /// </summary>
        [ProtoMember(4)]
        [JsonIgnore]
        public long LRoomId
        {
            get
            {
                return this.roomId;
            }
            set
            {
                this.roomId = value;
            }
        }

        [ProtoMember(5)]
        public long LRemainStacks
        {
            get
            {
                return this.remainStacks;
            }
            set
            {
                this.remainStacks = value;
            }
        }

        [ProtoMember(6)]
        public int BBuyin
        {
            get
            {
                return this.buyin;
            }
            set
            {
                this.buyin = value;
            }
        }

        [ProtoMember(7)]
        public long BetAmount
        {
            get
            {
                return this.betAmount;
            }
            set
            {
                this.betAmount = value;
            }
        }

        /// <summary>
        /// Null means the cards are unknown. HasKnownCards, PoketCards, IsHero with a hero id of 0,
        /// and ToPlayerSeatInfoLive test only for null, so an empty array counts as known cards and
        /// is passed to CardsHelper.ParseCards.
        /// </summary>
        [ProtoMember(8)]
        public int[] VCurrentHands
        {
            get
            {
                return this.currentHands;
            }
            set
            {
                this.currentHands = value;
            }
        }

        public bool HasKnownCards
        {
            get
            {
                return this.VCurrentHands != null;
            }
        }

        /// <summary>
        /// The null check keeps CardsHelper.ParseCards from being called with null, and the
        /// property returns null for unknown cards.
        /// </summary>
        public string PoketCards
        {
            get
            {
                if (this.VCurrentHands == null)
                {
                    return null;
                }
                return CardsHelper.ParseCards(this.VCurrentHands);
            }
        }

        [ProtoMember(9)]
        public int BGameDealer
        {
            get
            {
                return this.gameDealer;
            }
            set
            {
                this.gameDealer = value;
            }
        }

        /// <summary>
        /// Any positive value counts as dealer. For example, 1 or 2 gives true, and 0 or a negative
        /// value gives false.
        /// </summary>
        public bool IsDealer
        {
            get
            {
                return this.BGameDealer > 0;
            }
        }

        /// <summary>
        /// This value and the other delay and timing values through IDelaySingleTime are carried by
        /// protobuf only and are left out of JSON.
        /// </summary>
        [ProtoMember(10)]
        [JsonIgnore]
        public int IDelayTotalTimes
        {
            get
            {
                return this.delayTotalTimes;
            }
            set
            {
                this.delayTotalTimes = value;
            }
        }

        [ProtoMember(11)]
        [JsonIgnore]
        public long LActTime
        {
            get
            {
                return this.actTime;
            }
            set
            {
                this.actTime = value;
            }
        }

        [JsonIgnore]
        [ProtoMember(12)]
        public long IDelayLong
        {
            get
            {
                return this.delayLong;
            }
            set
            {
                this.delayLong = value;
            }
        }

        [ProtoMember(13)]
        [JsonIgnore]
        public int IDelayCost
        {
            get
            {
                return this.delayCost;
            }
            set
            {
                this.delayCost = value;
            }
        }

        [JsonIgnore]
        [ProtoMember(14)]
        public int IDelaySingleTime
        {
            get
            {
                return this.delaySingleTime;
            }
            set
            {
                this.delaySingleTime = value;
            }
        }

        [JsonIgnore]
        [ProtoMember(15)]
        public int BShowCardOne
        {
            get
            {
                return this.showCardOne;
            }
            set
            {
                this.showCardOne = value;
            }
        }

        [ProtoMember(16)]
        [JsonIgnore]
        public int BShowCardTwo
        {
            get
            {
                return this.showCardTwo;
            }
            set
            {
                this.showCardTwo = value;
            }
        }

        [ProtoMember(17)]
        [JsonIgnore]
        public long LBettingID
        {
            get
            {
                return this.bettingId;
            }
            set
            {
                this.bettingId = value;
            }
        }

        [ProtoMember(18)]
        public int LBuyinStacks
        {
            get
            {
                return this.buyinStacks;
            }
            set
            {
                this.buyinStacks = value;
            }
        }

        [ProtoMember(19)]
        public int BWaitingBuyinConfirmation
        {
            get
            {
                return this.waitingBuyinConfirmation;
            }
            set
            {
                this.waitingBuyinConfirmation = value;
            }
        }

        [ProtoMember(20)]
        [JsonIgnore]
        public long LBuyinTime
        {
            get
            {
                return this.buyinTime;
            }
            set
            {
                this.buyinTime = value;
            }
        }

        [ProtoMember(21)]
        [JsonIgnore]
        public int ISNGRank
        {
            get
            {
                return this.sngRank;
            }
            set
            {
                this.sngRank = value;
            }
        }

        [JsonIgnore]
        [ProtoMember(22)]
        public int BDelegate
        {
            get
            {
                return this.delegateFlag;
            }
            set
            {
                this.delegateFlag = value;
            }
        }

        [JsonIgnore]
        [ProtoMember(23)]
        public int BWaitBB
        {
            get
            {
                return this.waitBB;
            }
            set
            {
                this.waitBB = value;
            }
        }

        [ProtoMember(24)]
        [JsonIgnore]
        public int BJustSit
        {
            get
            {
                return this.justSit;
            }
            set
            {
                this.justSit = value;
            }
        }

        [ProtoMember(25)]
        [JsonIgnore]
        public int BShowCardThree
        {
            get
            {
                return this.showCardThree;
            }
            set
            {
                this.showCardThree = value;
            }
        }

        [JsonIgnore]
        [ProtoMember(26)]
        public int BShowCardFour
        {
            get
            {
                return this.showCardFour;
            }
            set
            {
                this.showCardFour = value;
            }
        }

        [JsonIgnore]
        [ProtoMember(27)]
        public int BKickedInGame
        {
            get
            {
                return this.kickedInGame;
            }
            set
            {
                this.kickedInGame = value;
            }
        }

        [ProtoMember(28)]
        [JsonIgnore]
        public long LBuyinClubID
        {
            get
            {
                return this.buyinClubId;
            }
            set
            {
                this.buyinClubId = value;
            }
        }

        [ProtoMember(29)]
        [JsonIgnore]
        public int[] VPayTableCards
        {
            get
            {
                return this.payTableCards;
            }
            set
            {
                this.payTableCards = value;
            }
        }

        /// <summary>
        /// Stored under tag 30 in the same enum as GameState. ToString prints it before the current
        /// state.
        /// </summary>
        [ProtoMember(30)]
        public UserGameStates PreviousAction
        {
            get
            {
                return this.previousAction;
            }
            set
            {
                this.previousAction = value;
            }
        }

        [JsonIgnore]
        [ProtoMember(31)]
        public int IUserHandID
        {
            get
            {
                return this.userHandId;
            }
            set
            {
                this.userHandId = value;
            }
        }

        public PMPlayerHandStateInfo()
        {
        }

        /// <summary>
        /// A heroUuid of 0 never matches by id, so seats whose uuid is 0 are not picked that way.
        /// When heroUuid is 0, a non-null VCurrentHands makes this true instead. Throws if
        /// UserInfo is null and the id test is reached.
        /// </summary>
        public bool IsHero(long heroUuid)
        {
            return ((heroUuid != 0) && (this.UserInfo.Uuid == heroUuid)) || ((heroUuid == 0) && (this.VCurrentHands != null));
        }

        /// <summary>
        /// Reads SShowID straight from UserInfo with no null check, so a null UserInfo throws a
        /// NullReferenceException.
        /// </summary>
        public string Nickname
        {
            get
            {
                return this.UserInfo.SShowID;
            }
        }

        /// <summary>
        /// Because || short-circuits, UserInfo is read only when the state is not out of hand. A
        /// uuid of 0 then marks the seat empty even while the player's state is in the hand.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return this.GameState.IsOutOfHand() || (this.UserInfo.Uuid == 0);
            }
        }

        /// <summary>
        /// Builds a new record on each call. seatNmb passes through unchanged. Each blind or
        /// straddle flag compares EGameRoles with one role, so a player whose role is none of those
        /// three gets all three false. The interpolated Nickname turns a null SShowID into an empty
        /// string. UserInfo is read with no null check, so a null UserInfo throws.
        /// </summary>
        public PlayerSeatInfoLive ToPlayerSeatInfoLive(int seatNmb, long heroUuid)
        {
            return new PlayerSeatInfoLive
            {
                Stacksize = this.LRemainStacks,
                IsDealer = this.IsDealer,
                IsHero = this.IsHero(heroUuid),
                Nickname = $"{this.UserInfo.SShowID}",
                PocketCards = (this.VCurrentHands != null) ? CardsHelper.ParseCards(this.VCurrentHands) : null,
                PostedBigBlind = this.EGameRoles == UserGameRoles.USER_GAME_ROLE_BIG_BLIND,
                PostedSmallBlind = this.EGameRoles == UserGameRoles.USER_GAME_ROLE_SMALL_BLIND,
                PostedStraddle = this.EGameRoles == UserGameRoles.USER_GAME_ROLE_STRADDLE,
                SeatNmb = seatNmb
            };
        }

        /// <summary>
        /// String interpolation prints a null UserInfo as empty text. The two enums print by their
        /// member names, or by their number for a value that has no name.
        /// </summary>
        public override string ToString()
        {
            return $"{this.UserInfo} {this.PreviousAction.ToString()} {this.GameState.ToString()}";
        }
    }
}
