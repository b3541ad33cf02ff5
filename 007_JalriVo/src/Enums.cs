namespace JalriVo
{
    /// <summary>
    /// Streets in deal order; LiveHandActions.StreetActions relies on the values rising.
    /// Unknown stands before any deal. PreFlop is another spelling of Preflop.
    /// </summary>
    public enum Street
    {
        Unknown = -1,
        Preflop = 0,
        PreFlop = Preflop,
        Flop = 1,
        Turn = 2,
        River = 3
    }

    /// <summary>
    /// The upper-case names are other spellings of the same actions.
    /// </summary>
    public enum ActionType
    {
        Fold = 0,
        FOLD = Fold,
        Check = 1,
        CHECK = Check,
        Call = 2,
        CALL = Call,
        Bet = 3,
        Raise = 4,
        RAISE = Raise
    }

    /// <summary>
    /// USD is another spelling of Dollar, Pounds of Pound.
    /// </summary>
    public enum Currency
    {
        Dollar = 0,
        USD = Dollar,
        Euro = 1,
        Pound = 2,
        Pounds = Pound,
        Yuan = 3,
        Points = 4,
        Chips = 5,
        IndianRupee = 6
    }
}
