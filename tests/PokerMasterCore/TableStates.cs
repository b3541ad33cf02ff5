using System.Collections.Generic;
using System.Linq;
using CalsaLia.PokerMasterCore.Packets;
using ProtoBuf;

namespace CalsaLia.Tests.PokerMasterCore
{
    /// <summary>
    /// Builds the table states of one made-up 6-max hand, blinds 1/2, played by the hero (uuid 77)
    /// against Ann (dealer), Bob (small blind) and Cid (big blind). The hero comes first in the
    /// message, which puts the players on seats 1 (Hero), 2 (Ann), 3 (Bob) and 4 (Cid).
    /// </summary>
    internal class TableStates
    {
        public const long HeroUuid = 77;

        private readonly List<PMPlayerHandStateInfo> players = new List<PMPlayerHandStateInfo>();

        public TableStates()
        {
            Add("Hero", HeroUuid, 0, 0, 0);
            Add("Ann", 11, 0, 1, 0);
            Add("Bob", 12, UserGameRoles.USER_GAME_ROLE_SMALL_BLIND, 0, 1);
            Add("Cid", 13, UserGameRoles.USER_GAME_ROLE_BIG_BLIND, 0, 2);
            Player("Hero").VCurrentHands = new[] { 51, 38 };
        }

        private void Add(string nickname, long uuid, UserGameRoles role, int dealer, long blind)
        {
            players.Add(new PMPlayerHandStateInfo
            {
                UserInfo = new UserInfo { Uuid = uuid, SShowID = nickname },
                GameState = UserGameStates.USER_GAME_STATE_BETTING,
                EGameRoles = role,
                BGameDealer = dealer,
                BetAmount = blind,
                LRemainStacks = 200 - blind
            });
        }

        private PMPlayerHandStateInfo Player(string nickname)
        {
            return players.First(x => x.Nickname == nickname);
        }

        /// <summary>
        /// Sets a player's last action and bet on the street; the stack drops by the added chips.
        /// </summary>
        public TableStates Act(string nickname, UserGameStates action, long bet)
        {
            var player = Player(nickname);
            player.LRemainStacks -= bet - player.BetAmount;
            player.GameState = action;
            player.BetAmount = bet;
            return this;
        }

        public TableStates NewStreet()
        {
            foreach (var player in players.Where(x => x.GameState != UserGameStates.USER_GAME_STATE_FOLD))
            {
                player.GameState = UserGameStates.USER_GAME_STATE_BETTING;
                player.BetAmount = 0;
            }

            return this;
        }

        public TableStates Show(string nickname, params int[] cards)
        {
            Player(nickname).VCurrentHands = cards;
            return this;
        }

        /// <summary>
        /// A copy of the table as it stands. The server counts the hand one lower in its start
        /// message, so game number 9 at the start and 10 later give one full game number.
        /// </summary>
        public SCGameRoomStateChange State(HandStates handState, int[] board = null, GameResultInfo result = null, long uuid = HeroUuid)
        {
            return new SCGameRoomStateChange
            {
                Uuid = uuid,
                HandStateInfo = new HandStateInfo
                {
                    HandState = handState,
                    GameNumber = handState == HandStates.ROOM_GAME_STATE_GameStart ? 9 : 10,
                    TableInfo = new TableInfo { TableId = 55, TableSize = 6, SmallBlind = 1, BigBlind = 2, GameType = GameTypes.GAME_ROOM_NORMAL },
                    BoardCardsIds = board,
                    StGameResultInfo = result,
                    PlayerHandStateInfos = players.Select(x => Serializer.DeepClone(x)).ToList()
                }
            };
        }

        public static GameResultInfo Won(long uuid, string nickname, long pot)
        {
            return new GameResultInfo
            {
                StGamePotResultInfo = new[]
                {
                    new GamePotResultInfo { StUserWiner = new[] { new UserInfo { Uuid = uuid, SShowID = nickname } }, LUserPots = new[] { pot } }
                }
            };
        }
    }
}
