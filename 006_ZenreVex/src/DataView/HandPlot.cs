/*
 * Builds protobuf-serializable snapshots of a processed poker hand for display.
 * HandPlotInfo.FromHand is the entry point. It copies the hand's metadata, converts each player
 * through PlayerHandPlotInfo with optional VPIP/PFR stats, keeps street data up to any
 * run-it-twice split, and attaches a ResultHandPlotInfo. That result covers only players who did
 * not fold, each built by PlayerResultHandPlotInfo, which evaluates the made hand at showdown. The
 * lookup helpers on HandPlotInfo all scan the Players list, so that list must be set before they
 * are called. HandPlotOptions carries the display flags separately from the hand data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalsaLia;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Holds a fold count next to the individual fold actions; the two fields are set
    /// independently, so FoldsCount is not computed from FoldActions here.
    /// </summary>
    [ProtoContract]
    public class MultipleFoldsActionHandPlotInfo : IActionHandPlotInfo
    {
        [ProtoMember(1)]
        public int FoldsCount;

        [ProtoMember(2)]
        public List<SingleActionHandPlotInfo> FoldActions;
    }

    [ProtoContract]
    public class SingleActionHandPlotInfo : IActionHandPlotInfo
    {
        /// <summary>
        /// Derived from Type and has no ProtoMember, so it is recomputed after deserialization
        /// rather than stored.
        /// </summary>
        public bool IsFoldAction => Type == ActionTypes.Fold;

        [ProtoMember(1)]
        public string Nickname;

        [ProtoMember(2)]
        public ActionTypes Type;

        [ProtoMember(3)]
        public bool IsAllin;

        [ProtoMember(4)]
        public double Amount;

        /// <summary>
        /// Copies the four serialized fields one to one; a null action throws instead of producing
        /// an empty entry.
        /// </summary>
        public static SingleActionHandPlotInfo FromActionInHand(ActionInHand action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            return new SingleActionHandPlotInfo
            {
                Nickname = action.Nickname,
                Type = action.Type,
                IsAllin = action.IsAllin,
                Amount = action.Amount
            };
        }
    }

    [ProtoContract]
    public class PlayerResultHandPlotInfo
    {
        /// <summary>
        /// The 0.001 threshold absorbs floating-point residue, so a computed win of 0.0005 does not
        /// count as winning.
        /// </summary>
        public bool IsWinner => AmountWon > 0.001;
        /// <summary>
        /// False for null, empty or whitespace-only cards, which is what FromPlayerInHand leaves
        /// when the player's pocket cards are unknown.
        /// </summary>
        public bool HasKnownCards => !string.IsNullOrWhiteSpace(PocketCards);

        [ProtoMember(1)]
        public string PocketCards;

        [ProtoMember(2)]
        public PokerHands? HandValue;

        [ProtoMember(3)]
        public bool WentToShowdown;

        [ProtoMember(4)]
        public bool Mucked;

        [ProtoMember(5)]
        public double AmountWon;

        [ProtoMember(6)]
        public string Nickname;

        /// <summary>
        /// Always fills nickname, amount won and card text. The showdown fields are filled only
        /// when the hand reached showdown, and HandValue also needs known cards and a non-blank
        /// board.
        /// </summary>
        public static PlayerResultHandPlotInfo FromPlayerInHand(PlayerInHand playerInHand, Hand hand)
        {
            if (playerInHand == null)
            {
                throw new ArgumentNullException(nameof(playerInHand));
            }

            if (hand == null)
            {
                throw new ArgumentNullException(nameof(hand));
            }

            var playerResultHandPlotInfo = new PlayerResultHandPlotInfo
            {
                Nickname = playerInHand.Nickname,
                AmountWon = playerInHand.AmountWonInHand,
                PocketCards = playerInHand.PocketCards?.AbbreviationAhJs
            };

            // Without a showdown, WentToShowdown and Mucked stay false and HandValue stays null,
            // even if the cards are known.
            if (!hand.HasShowDown)
            {
                return playerResultHandPlotInfo;
            }

            playerResultHandPlotInfo.WentToShowdown = true;

            // At showdown, a player with no recorded pocket cards is treated as having mucked, and
            // no hand value is evaluated.
            if (playerInHand.PocketCards == null)
            {
                playerResultHandPlotInfo.Mucked = true;
            }
            else if (!string.IsNullOrWhiteSpace(hand.Board))
            {
                // Omaha goes through its own evaluator with hole cards and board passed apart.
                // Hold'em merges board and pocket cards into one list and takes the best five;
                // Union also drops any duplicate cards.
                playerResultHandPlotInfo.HandValue = hand.IsOmaha 
                    ? PokerHandEvaluator.GetBest5Omaha(playerInHand.PocketCards.Cards, hand.Board.GetCards().ToList()).Type
                    : PokerHandEvaluator.GetBest5(hand.Board.GetCards().ToList().Union(playerInHand.PocketCards.Cards).ToList()).Type;
            }

            return playerResultHandPlotInfo;
        }
    }

    [ProtoContract]
    public class HandPlotInfo
    {
        /// <summary>
        /// Starts from "SB/BB" and then appends the structure, an optional " Cap" and the game
        /// name. For example, blinds 0.5/1 with a straddle of 2 in pot limit Omaha give "0.5/1/2 PL
        /// Omaha".
        /// </summary>
        public string GameTypeString
        {
            get
            {
                var gameTypeString = "";
                gameTypeString += string.Format("{0}/{1}", SmallBlind.RoundDeviation().ToInvariantString(), GameType.BBAmount.RoundDeviation().ToInvariantString());

                if (GameType.IsLimit)
                {
                    // Limit overwrites the blind text with "BB/BigBet LIM", for example "1/2 LIM",
                    // and skips the straddle and PL/NL suffixes.
                    gameTypeString = string.Format("{0}/{1} LIM", GameType.BBAmount.RoundDeviation().ToInvariantString(), BigBet.RoundDeviation().ToInvariantString());
                }
                else
                {
                    if (GameType.HasStraddle)
                    {
                        // HasStraddle guards the Value access, so Straddle is only read when
                        // present.
                        gameTypeString += string.Format("/{0}", GameType.Straddle.Value.RoundDeviation().ToInvariantString());
                    }

                    if (GameType.IsPotLimit)
                    {
                        gameTypeString += " PL";
                    }
                    else
                    {
                        gameTypeString += " NL";
                    }
                }

                // Checked after the limit/no-limit branch, so " Cap" can follow any betting
                // structure.
                if (GameType.IsCap)
                {
                    gameTypeString += " Cap";
                }

                if (GameType.IsOmaha)
                {
                    gameTypeString += " Omaha";
                }
                else
                {
                    gameTypeString += " Texas Hold'em";
                }
                return gameTypeString;
            }
        }

        [ProtoMember(1)]
        public Rooms Room;

        [ProtoMember(2)]
        public string HandHistory;

        [ProtoMember(3)]
        public DateTime DatePlayed;

        [ProtoMember(4)]
        public double SmallBlind;

        [ProtoMember(5)]
        public double BigBet;

        [ProtoMember(6)]
        public GameTypeInHand GameType;

        [ProtoMember(7)]
        public Currencies Currency;

        [ProtoMember(8)]
        public List<PlayerHandPlotInfo> Players;

        [ProtoMember(9)]
        public List<StreetHandPlotInfo> StreetInfos;

        [ProtoMember(10)]
        public ResultHandPlotInfo Showdown;

        [ProtoMember(11)]
        public RunItTwiceHandPlotInfo RunItTwiceInfo;

        public bool IsRunItTwice => RunItTwiceInfo != null;
        /// <summary>
        /// Throws if Players has not been set, as do all the lookup methods below.
        /// </summary>
        public int PlayersCount => Players.Count;

        /// <summary>
        /// Returns null when no player matches; with duplicate nicknames, the first one in list
        /// order wins.
        /// </summary>
        public PlayerHandPlotInfo FindPlayer(string nickname)
        {
            return Players.FirstOrDefault(x => x.Nickname == nickname);
        }

        /// <summary>
        /// Same lookup as FindPlayer, but an unknown nickname throws with the nickname in the
        /// message.
        /// </summary>
        public PlayerHandPlotInfo GetPlayer(string nickname)
        {
            var player = Players.FirstOrDefault(x => x.Nickname == nickname);
            if (player == null)
            {
                throw new InvalidOperationException($"Player with nickname \"{nickname}\" not found");
            }

            return player;
        }

        public PlayerHandPlotInfo FindHeroPlayer()
        {
            return Players.FirstOrDefault(x => x.IsHero);
        }

        public bool IsHero(string nickname)
        {
            // With no hero in the list, the left side is null, so this is true only when the
            // nickname passed in is also null.
            return Players.FirstOrDefault(x => x.IsHero)?.Nickname == nickname;
        }

        /// <summary>
        /// First throws when the nickname is absent. The hero is shown as "Hero", and everyone else
        /// as a position abbreviation that depends on table size.
        /// </summary>
        public string GetAlternativeNickname(string nickname)
        {
            var player = Players.First(x => x.Nickname == nickname);

            return player.IsHero ? "Hero" : player.Position.ToPosAbbr(GameType.TableSize);
        }

        public string GetHerosCards()
        {
            return Players.FirstOrDefault(x => x.IsHero)?.PocketCards;
        }

        /// <summary>
        /// The hand must be processed, or this throws. A null stats provider is allowed and leaves
        /// every player's VPIP and PFR at 0.
        /// </summary>
        public static HandPlotInfo FromHand(Hand hand, IBaseStatsProvider baseStatsProvider)
        {
            if (hand == null)
            {
                throw new ArgumentNullException(nameof(hand));
            }

            if (!hand.IsProcessed)
            {
                throw new InvalidOperationException("Hand should be processed");
            }

            // With run-it-twice, only streets up to and including the split street are kept,
            // compared by enum integer value; the later boards go into RunItTwiceInfo instead.
            return new HandPlotInfo
            {
                Room = hand.Room,
                HandHistory = hand.HHString,
                DatePlayed = hand.DatePlayed,
                SmallBlind = hand.SBAmount,
                BigBet = hand.BigBetAmount.GetValueOrDefault(),
                GameType = GameTypeInHand.FromHand(hand),
                Players = hand.Players.Select(x => PlayerHandPlotInfo.FromPlayerInHand(x, baseStatsProvider?.Get(x.Nickname, hand.Room))).ToList(),
                StreetInfos = hand.StreetDatas.Where(x => !hand.ContainsRunItTwice || ((int)x.Street <= (int)hand.RunItTwiceBoard.RunItTwiceStreet)).Select(StreetHandPlotInfo.FromStreetData).ToList(),
                Showdown = ResultHandPlotInfo.FromHand(hand),
                Currency = hand.Currency,
                RunItTwiceInfo = hand.ContainsRunItTwice ? RunItTwiceHandPlotInfo.FromRunItTwiceBoard(hand.RunItTwiceBoard) : null
            };
        }
    }

    [ProtoContract]
    public class HandPlotOptions
    {
        [ProtoMember(1)]
        public string HighlightedPlayer;

        /// <summary>
        /// IsRequired makes protobuf-net write this flag even when it is false, rather than
        /// omitting the default value.
        /// </summary>
        [ProtoMember(2, IsRequired = true)]
        public bool ShowStats;

        [ProtoMember(3)]
        public bool IsExpandedView;

        [ProtoMember(4)]
        public bool AmountsInBigBlinds;

        /// <summary>
        /// Required for the same reason as ShowStats: a false value is still written explicitly.
        /// </summary>
        [ProtoMember(5, IsRequired = true)]
        public bool ShowBetSizings;

        [ProtoMember(6)]
        public bool HideNicknames;
    }

    [ProtoContract]
    public class PlayerHandPlotInfo
    {
        [ProtoMember(1)]
        public string Nickname;

        [ProtoMember(2)]
        public Positions Position;

        [ProtoMember(3)]
        public double Stacksize;

        [ProtoMember(4)]
        public double StacksizeInBb;

        [ProtoMember(5)]
        public double Vpip;

        [ProtoMember(6)]
        public double Pfr;

        [ProtoMember(7)]
        public bool IsHero;

        [ProtoMember(8)]
        public bool PostedStraddle;

        [ProtoMember(9)]
        public string PocketCards;

        /// <summary>
        /// Stats are optional; a null baseStats sets both Vpip and Pfr to 0 rather than throwing.
        /// </summary>
        public static PlayerHandPlotInfo FromPlayerInHand(PlayerInHand playerInHand, BaseStats baseStats)
        {
            if (playerInHand == null)
            {
                throw new ArgumentNullException(nameof(playerInHand));
            }

            return new PlayerHandPlotInfo
            {
                Nickname = playerInHand.Nickname,
                Position = playerInHand.Position,
                Stacksize = playerInHand.InitialStacksize,
                StacksizeInBb = playerInHand.InitialStacksizeInBB,
                IsHero = playerInHand.IsHero,
                Vpip = baseStats?.Vpip ?? 0,
                Pfr = baseStats?.Pfr ?? 0,
                PostedStraddle = playerInHand.PostedStraddle,
                PocketCards = playerInHand.PocketCards?.AbbreviationAhJs
            };
        }
    }

    [ProtoContract]
    public class ResultHandPlotInfo
    {
        [ProtoMember(1)]
        public List<PlayerResultHandPlotInfo> PlayerResults;

        [ProtoMember(2)]
        public bool HasShowdown;

        /// <summary>
        /// Players marked as folded are left out, so PlayerResults holds only players still in the
        /// hand at its end, and the list is empty if all of them folded.
        /// </summary>
        public static ResultHandPlotInfo FromHand(Hand hand)
        {
            return new ResultHandPlotInfo
            {
                HasShowdown = hand.HasShowDown,
                PlayerResults = hand.Players.Where(x => !x.IsFolded).Select(x => PlayerResultHandPlotInfo.FromPlayerInHand(x, hand)).ToList()
            };
        }
    }
}
