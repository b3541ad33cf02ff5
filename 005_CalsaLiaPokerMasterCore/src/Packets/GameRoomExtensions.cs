/*
 * Sorts values of the game-type, hand-state and user-state enums into yes/no groups and maps hand
 * and user states onto the Street and ActionType enums. Every method is a stateless extension, so
 * callers can use calls such as gameType.IsOmaha() or handState.ToStreet() on any value in any
 * order. The two nullable mappers return null for any value outside their listed cases, so callers
 * must handle a missing result.
 */
using JalriVo;
using System.Runtime.CompilerServices;

namespace CalsaLia.PokerMasterCore.Packets
{
    public static class GameTypesExtension
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsOmaha(this GameTypes gameType)
        {
            // Each game check accepts the base room type and its insurance form, so an insurance
            // room counts as the same game.
            return gameType == GameTypes.GAME_ROOM_OMAHA || gameType == GameTypes.GAME_ROOM_OMAHA_INSURANCE;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsHoldem(this GameTypes gameType)
        {
            return gameType == GameTypes.GAME_ROOM_NORMAL || gameType == GameTypes.GAME_ROOM_NORMAL_INSURANCE;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsTourney(this GameTypes gameType)
        {
            // MTT and SNG are the only tournament types; every other room type returns false.
            return gameType == GameTypes.GAME_ROOM_MTT || gameType == GameTypes.GAME_ROOM_SNG;
        }
    }

    public static class GameRoomGameStatesExtension
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CanBeStartingState(this HandStates handState)
        {
            // Works by exclusion: only these six states return false. Every other value, including
            // PreFlop, the initial states and any unlisted enum value, counts as a possible start.
            if (handState == HandStates.ROOM_GAME_STATE_Over ||
                handState == HandStates.ROOM_GAME_STATE_Result ||
                handState == HandStates.ROOM_GAME_STATE_Flop ||
                handState == HandStates.ROOM_GAME_STATE_Turn ||
                handState == HandStates.ROOM_GAME_STATE_SHOWCARD ||
                handState == HandStates.ROOM_GAME_STATE_River)
            {
                return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PreceedsAnyInvestments(this HandStates handState)
        {
            // Relies on the numeric order of HandStates: any state whose value is at or below
            // PreFlop counts, PreFlop included. GamePrepare is tested on its own, so it counts
            // wherever its value falls.
            return handState <= HandStates.ROOM_GAME_STATE_PreFlop ||
                   handState == HandStates.ROOM_GAME_STATE_GamePrepare;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInitialState(this HandStates handState)
        {
            // An explicit list of four states, not a range, so adding enum values never widens it.
            return handState == HandStates.ROOM_GAME_STATE_GameStart ||
                   handState == HandStates.ROOM_GAME_STATE_GameWait ||
                   handState == HandStates.ROOM_GAME_STATE_Ante ||
                   handState == HandStates.ROOM_GAME_STATE_GamePrepare;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Street? ToStreet(this HandStates handState)
        {
            // Only the four betting streets map; states such as Over, Result or SHOWCARD give
            // null.
            switch (handState)
            {
                case HandStates.ROOM_GAME_STATE_PreFlop: return Street.PreFlop;
                case HandStates.ROOM_GAME_STATE_Flop: return Street.Flop;
                case HandStates.ROOM_GAME_STATE_Turn: return Street.Turn;
                case HandStates.ROOM_GAME_STATE_River: return Street.River;
                default: return null;
            }
        }
    }

    public static class UserGameStatesExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ActionType? ToAction(this UserGameStates state)
        {
            // Only fold, call, raise and check become actions; any other state gives null.
            switch (state)
            {
                case UserGameStates.USER_GAME_STATE_FOLD:
                    return ActionType.FOLD;
                case UserGameStates.USER_GAME_STATE_CALL:
                    return ActionType.CALL;
                case UserGameStates.USER_GAME_STATE_RAISE:
                    return ActionType.RAISE;
                case UserGameStates.USER_GAME_STATE_CHECK:
                    return ActionType.CHECK;
                default:
                    return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsOutOfHand(this UserGameStates state)
        {
            // Only WAIT and STANDBY count as out of the hand; FOLD is not checked here.
            return state == UserGameStates.USER_GAME_STATE_WAIT ||
                   state == UserGameStates.USER_GAME_STATE_STANDBY;
        }
    }
}
