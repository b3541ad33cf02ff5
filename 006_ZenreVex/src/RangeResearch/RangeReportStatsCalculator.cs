// STAND-IN: the engine that works a report's stats (filters) out over the hands of the found
// players is not in the tree and no package serves it; this answers "nothing found" (empty data).
using System.Collections.Generic;
using System.Threading;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    public static partial class RangeReportBuildHelper
    {
        public static GameTypeStatData CalculateStats(List<Filter> stats, bool hitsAllPlayers, HashSet<NicknameRoom> players,
            IRangeReportBuildObserver observer, GameTypeOption gameType, CancellationToken cancellationToken)
        {
            observer?.OnCalculatingStatsStarted();
            observer?.OnCalculatingStatsCompleted();
            return new GameTypeStatData();
        }
    }
}
