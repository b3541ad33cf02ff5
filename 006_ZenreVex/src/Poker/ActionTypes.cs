namespace ZenreVex.Poker
{
    /// <summary>
    /// Stored in three bits (NextActionStatData), so there are at most eight values; Unknown is the
    /// default that means no action.
    /// </summary>
    public enum ActionTypes
    {
        Unknown,
        Fold,
        Check,
        Call,
        Bet,
        Raise,
        Post,
        POSTSTRADDLE
    }
}
