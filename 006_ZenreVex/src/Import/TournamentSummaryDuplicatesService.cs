using Common;
using ZenreVex.Poker;
using Npgsql;

namespace ZenreVex.Import
{
	/// <summary>
	/// Tells whether a tournament's summary is already stored for its room.
	/// </summary>
	public class TournamentSummaryDuplicatesService
	{
		public bool IsImported(long tournamentId, Rooms room)
		{
			using (var conn = ConnectionProvider.GetOpened())
			using (var cmd = new NpgsqlCommand("SELECT 1 FROM tournament_summaries WHERE tournament_id = @tournament_id AND room_id = @room_id LIMIT 1", conn))
			{
				cmd.Parameters.AddWithValue("tournament_id", tournamentId);
				cmd.Parameters.AddWithValue("room_id", (short)room);
				return cmd.ExecuteScalar() != null;
			}
		}
	}
}
