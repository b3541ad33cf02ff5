/*
 * Turns a game-room state-change packet into hand-history records. ExtractHandInfo builds the
 * table-level HandInfo and marks the hero by matching the packet's Uuid. ExtractPlayerFrame builds
 * one player's snapshot by calling ExtractPlayerInfo for identity, seat and role, and
 * ExtractLiveActionType for the action implied by the player's current game state. Both player
 * methods take the whole packet as well, because seat numbering and hero detection depend on it.
 */
using CalsaLia.PokerMasterCore.Packets;
using ZenreVex.Live;
using ZenreVex.Poker;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.PokerMaster
{
    public static class PokerMasterExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandInfo ExtractHandInfo(this SCGameRoomStateChange scState)
        {
            HandStateInfo handStateInfo = scState.HandStateInfo;
            // StartDate is the local clock at extraction time, not a time taken from the packet.
            // Straddle is twice the big blind when HasStraddle is set, so a big blind of 2 gives
            // 4; otherwise it is 0.
            HandInfo handInfo = new HandInfo()
            {
                Room = Rooms.PokerMaster,
                Ante = handStateInfo.TableInfo.Ante,
                BBAmount = handStateInfo.TableInfo.BigBlind,
                SBAmount = handStateInfo.TableInfo.SmallBlind,
                Currency = Currencies.Yuan,
                StartDate = DateTime.Now,
                GameNumber = handStateInfo.FullGameNumber,
                IsOmaha = handStateInfo.TableInfo.GameType.IsOmaha(),
                IsTourney = handStateInfo.TableInfo.GameType.IsTourney(),
                TableSize = handStateInfo.TableInfo.TableSize,
                TableName = handStateInfo.TableInfo.TableId.ToString(),
                Straddle = handStateInfo.HasStraddle ? handStateInfo.TableInfo.BigBlind * 2 : 0
            };
            // If no player matches the packet's Uuid, HasHero and Heroname keep their defaults.
            PMPlayerHandStateInfo pmPlayerHandStateInfo = handStateInfo.FindHero(scState.Uuid);
            if (pmPlayerHandStateInfo != null)
            {
                handInfo.HasHero = true;
                handInfo.Heroname = pmPlayerHandStateInfo.Nickname;
            }
            return handInfo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerFrame ExtractPlayerFrame(this PMPlayerHandStateInfo scState, SCGameRoomStateChange SCGameRoomStateChange)
        {
            // LastAction and LastActionOnStreet get the same value, both derived from the current
            // GameState. Stacksize and the player's InitialStacksize both read LRemainStacks.
            return new PlayerFrame()
            {
                Player = scState.ExtractPlayerInfo(SCGameRoomStateChange),
                BetAmount = scState.BetAmount,
                LastAction = scState.ExtractLiveActionType(),
                LastActionOnStreet = scState.ExtractLiveActionType(),
                Stacksize = scState.LRemainStacks
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LiveActionType ExtractLiveActionType(this PMPlayerHandStateInfo scPlayerState)
        {
            // The switch has three outcomes: an action built from null, an action mapped from the
            // state, or the default value.
            switch (scPlayerState.GameState)
            {
                case UserGameStates.LackBB:
                case UserGameStates.Absence:
                    {
                        return new LiveActionType(null);
                    }
                // These states break out of the switch, as does any state not listed, and reach
                // the default return below.
                case UserGameStates.PrepareCreate:
                case UserGameStates.Corpse:
                case UserGameStates.WaitingReset:
                    {
                        break;
                    }
                case UserGameStates.WaitBuyin:
                case UserGameStates.DelayQuit:
                    {
                        return new LiveActionType(null);
                    }
                case UserGameStates.USER_GAME_STATE_FOLD:
                case UserGameStates.BigCheck:
                case UserGameStates.BigCall:
                case UserGameStates.BigAllin:
                case UserGameStates.BigRaise:
                    {
                        // Only the fold and these Big* states map to an action; if ToAction
                        // returns null, the action is built from null as for absent players.
                        return new LiveActionType(scPlayerState.GameState.ToAction()?.ToActionTypes());
                    }
            }

            // This returns the type's default value instead of one constructed from null.
            return default(LiveActionType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerInfo ExtractPlayerInfo(this PMPlayerHandStateInfo scState, SCGameRoomStateChange SCGameRoomStateChange)
        {
            return new PlayerInfo()
            {
                SeatNmb = SCGameRoomStateChange.HandStateInfo.PlayerHandStateInfosNotEmpty.ToList().IndexOf(scState) + 1,
                InitialStacksize = scState.LRemainStacks,
                IsDealer = scState.IsDealer,
                Nickname = $"{scState.UserInfo.SShowID}", // for privacy reason we don't parse screen name
                IsHero = scState.IsHero(SCGameRoomStateChange.Uuid),
                PostedBigBlind = scState.EGameRoles == UserGameRoles.BB,
                PostedSmallBlind = scState.EGameRoles == UserGameRoles.SB,
                PostedStraddle = scState.EGameRoles == UserGameRoles.STR
            };
        }
    }
}
