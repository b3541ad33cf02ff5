using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Puts a tournament result into the row of a tournaments report.
    /// </summary>
    public interface ITournamentSummaryGroupPolicy
    {
        object GetGroup(PlayerTournamentSummary summary, TournamentInfo tournamentInfo);
    }
}
