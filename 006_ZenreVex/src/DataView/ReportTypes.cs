/*
 * Lists the report kinds. GraphsReportViewModel takes its name from Graphs.
 */
namespace ZenreVex.DataView
{
    public enum ReportTypes
    {
        Positions,
        PositionsFullRing,
        MultiTable,
        Rooms,
        Results,
        TournamentsResults,
        FishCount,
        StackSizes,
        BbAmount,
        BuyIns,
        Graphs,
        LastTournaments
    }
}
