using System.Runtime.CompilerServices;
using ZenreVex.ParseAndProcess.Entities;

namespace ZenreVex.Database.Providers
{
    public partial class TournamentSummaryRepository
    {
        private partial struct TournamentKey
        {
            /// <summary> The key of a summary: its tournament id and room. </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public TournamentKey(TournamentSummaryParseData data)
                : this(data.TournamentId, data.Room)
            {
            }
        }
    }
}
