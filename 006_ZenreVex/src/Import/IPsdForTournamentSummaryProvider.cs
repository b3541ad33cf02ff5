using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
	/// <summary>
	/// Gives the statistics of a player that a tournament summary is built into.
	/// </summary>
	public interface IPsdForTournamentSummaryProvider
	{
		PlayerStatisticsData GetPsd(string nickname, Rooms room, long tournamentId);
	}
}
