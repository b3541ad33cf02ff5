namespace CalsaLia.PokerMasterCore.Packets
{
    // Enums of the table messages. Named values start at 1, so a field the message leaves out
    // (decoded as 0) matches none of them. Where the code names one value in two ways, the second
    // name is an alias of the first.

    public enum TEXAS_CMD
    {
        Cmd_SCGameRoomStateChange = 1
    }

    public enum GameTypes
    {
        GAME_ROOM_NORMAL = 1,
        GAME_ROOM_NORMAL_INSURANCE = 2,
        GAME_ROOM_OMAHA = 3,
        GAME_ROOM_OMAHA_INSURANCE = 4,
        GAME_ROOM_MTT = 5,
        GAME_ROOM_SNG = 6
    }

    /// <summary>
    /// GameRoomGameStatesExtension.PreceedsAnyInvestments relies on the order: the states up to
    /// PreFlop come before any chips are invested.
    /// </summary>
    public enum HandStates
    {
        ROOM_GAME_STATE_GameWait = 1,
        ROOM_GAME_STATE_GameStart = 2,
        ROOM_GAME_STATE_BEGIN_ANTE = 3,
        ROOM_GAME_STATE_Ante = 4,
        ROOM_GAME_STATE_PreFlop = 5,
        ROOM_GAME_STATE_Play = 6,
        ROOM_GAME_STATE_Flop = 7,
        ROOM_GAME_STATE_Turn = 8,
        ROOM_GAME_STATE_River = 9,
        ROOM_GAME_STATE_SHOWCARD = 10,
        PMShowdown = ROOM_GAME_STATE_SHOWCARD,
        ROOM_GAME_STATE_Result = 11,
        PMGameResult = ROOM_GAME_STATE_Result,
        ROOM_GAME_STATE_Over = 12,
        PMHandCompleted = ROOM_GAME_STATE_Over,
        PMPotResult = 13,
        LostBet = 14,
        AllInPayCompleted = 15,
        ROOM_GAME_STATE_GamePrepare = 16,
        ROOM_GAME_STATE_MoveHandCards = 17,
        ROOM_GAME_STATE_5S_WAITING = 18,
        NOTIFY_BROADCAST_10S_CHECK_SIT_OUT = 19,
        SPECIAL_STATE_SHOW_LINKAGE_LIST = 20,
        SPECIAL_STATE_SHOW_WIN_REGIONS_LIST = 21
    }

    public enum UserGameRoles
    {
        USER_GAME_ROLE_SMALL_BLIND = 1,
        SB = USER_GAME_ROLE_SMALL_BLIND,
        USER_GAME_ROLE_BIG_BLIND = 2,
        BB = USER_GAME_ROLE_BIG_BLIND,
        USER_GAME_ROLE_STRADDLE = 3,
        STR = USER_GAME_ROLE_STRADDLE
    }

    /// <summary>
    /// WAIT and STANDBY seats are out of the hand; FOLD, CALL, RAISE and CHECK are the last action.
    /// </summary>
    public enum UserGameStates
    {
        USER_GAME_STATE_WAIT = 1,
        USER_GAME_STATE_STANDBY = 2,
        USER_GAME_STATE_BETTING = 3,
        USER_GAME_STATE_FOLD = 4,
        USER_GAME_STATE_CALL = 5,
        BigCall = USER_GAME_STATE_CALL,
        USER_GAME_STATE_RAISE = 6,
        BigRaise = USER_GAME_STATE_RAISE,
        USER_GAME_STATE_CHECK = 7,
        BigCheck = USER_GAME_STATE_CHECK,
        BigAllin = 8,
        LackBB = 9,
        Absence = 10,
        PrepareCreate = 11,
        Corpse = 12,
        WaitingReset = 13,
        WaitBuyin = 14,
        DelayQuit = 15
    }

    public enum CREATE_ROOM_TYPE
    {
    }

    public enum GAME_ROOM_SENIOR_TYPE
    {
    }

    public enum DEVICE_TYPE
    {
    }

    public enum ID_TYPE
    {
    }

    public enum LANGUAGE_TYPE
    {
    }

    public enum VIP_TYPE
    {
    }

    public enum INSURANCE_STATUS
    {
    }
}
