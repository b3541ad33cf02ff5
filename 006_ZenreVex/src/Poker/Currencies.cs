namespace ZenreVex.Poker
{
    /// <summary>
    /// Stored as a number in ReportHandData.BitData (three bits plus an overflow bit).
    /// </summary>
    public enum Currencies
    {
        Undefined,
        Dollar,
        Euro,
        Pound,
        IndianRupee,
        Yuan,
        Points,
        PlayMoney,
        Chips
    }
}
