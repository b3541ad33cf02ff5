namespace ZenreVex.Poker
{
    /// <summary>
    /// Stored in four bits of ReportHandData.FilterData.
    /// </summary>
    public enum PreflopActionFacing
    {
        Other,
        AllFoldedToBB,
        AllFoldedToStraddle
    }
}
