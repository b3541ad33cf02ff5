namespace ZenreVex.Poker
{
    /// <summary>
    /// The value is the number of players; ReportHandData stores it as the value minus two.
    /// </summary>
    public enum PlayersCountOnFlop
    {
        Two = 2,
        Three = 3,
        FourOrMore = 4
    }
}
