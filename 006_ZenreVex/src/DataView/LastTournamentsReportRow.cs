using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One tournament of the last tournaments report and of a tournament session: the player's
    /// summary of it, the tournament and its type, amounts shown in Currency.
    /// </summary>
    public class LastTournamentsReportRow
    {
        public LastTournamentsReportRow(PlayerTournamentSummary summary, TournamentInfo tournamentInfo, Currencies currency)
        {
            Summary = summary;
            TournamentInfo = tournamentInfo;
            Currency = currency;
            Type = TournamentType.FromTournamentInfo(tournamentInfo);
        }

        public PlayerTournamentSummary Summary { get; }

        public TournamentInfo TournamentInfo { get; }

        public TournamentType Type { get; }

        public Currencies Currency { get; }
    }
}
