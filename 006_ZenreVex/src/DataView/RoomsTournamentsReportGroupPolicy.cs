/*
 * Groups tournament summaries by the room of their tournament, returning TournamentInfo.Room as
 * the key and ignoring the summary.
 */
#region

using System.Runtime.CompilerServices;

using ZenreVex.DataModel;
using ZenreVex.Poker;

#endregion

namespace ZenreVex.DataView
{
    public class RoomsTournamentsReportGroupPolicy : ITournamentSummaryGroupPolicy
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetGroup(PlayerTournamentSummary summary, TournamentInfo tournamentInfo)
        {
            return tournamentInfo.Room;
        }
    }
}
