namespace ZenreVex.Poker
{
    /// <summary>
    /// A player's first actions on a street, one letter per action (F fold, C call, R raise, X check);
    /// the names must equal the stamps (ActionRowsHelper). Stored in five bits of ReportHandData.FilterData.
    /// </summary>
    public enum PreflopActionRows
    {
        None,
        F,
        C,
        CF,
        CC,
        CR,
        CCF,
        CCC,
        CCR,
        CRF,
        CRC,
        CRR,
        R,
        RF,
        RC,
        RR,
        RCF,
        RCC,
        RCR,
        RRF,
        RRC,
        RRR,
        X
    }
}
