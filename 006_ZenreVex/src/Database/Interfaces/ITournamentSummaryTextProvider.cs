using ZenreVex.Poker;

namespace ZenreVex.Database.Interfaces
{
    /// <summary>
    /// Gives the original text of a tournament summary; null when there is none.
    /// </summary>
    public interface ITournamentSummaryTextProvider
    {
        string FindSummaryText(long tournamentId, Rooms room);
    }
}
