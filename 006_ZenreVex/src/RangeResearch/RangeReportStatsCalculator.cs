using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    public static partial class RangeReportBuildHelper
    {
        /// <summary>
        /// The report's stats worked out over the stored hands of the game type, for every player
        /// of a hand or only the players found: each player's hand counts once with his winnings
        /// (in big blinds), and each stat he has an opportunity of (HandFilterChecker) adds to the
        /// stat's data as in the players' statistics (BuildStatsDataHelper). Progress goes to the observer hand by hand;
        /// a cancelled report keeps what was worked out.
        /// </summary>
        public static GameTypeStatData CalculateStats(List<Filter> stats, bool hitsAllPlayers, HashSet<NicknameRoom> players,
            IRangeReportBuildObserver observer, GameTypeOption gameType, CancellationToken cancellationToken)
        {
            observer?.OnCalculatingStatsStarted();
            var data = new GameTypeStatData();
            List<FilterCheckProxy> proxies = stats.Select(x => new FilterCheckProxy { BaseFilter = x }.Prepare()).ToList();
            List<FilterGroupProxy> groups = PreparedFiltersRepository.GroupsOf(stats);
            if (observer != null)
                observer.HandsToProcess = DatabaseService.GetHandsCount();

            foreach (Hand hand in HandFilterChecker.StoredHands())
            {
                if (cancellationToken.IsCancellationRequested)
                    break;

                if (gameType.GameType.Hits(hand))
                {
                    var checker = new HandFilterChecker(hand, new ActionHitsRanges());
                    foreach (PlayerInHand player in hand.Players.Where(x => hitsAllPlayers || players.Contains(x.Nickname.ToNicknameRoom(hand.Room))))
                    {
                        data.IncrementHandsCount().IncrementAmountWon(player.AmountWonInHand / hand.BBAmount);
                        var hitGroups = BuildStatsDataHelper.HitGroups(checker, groups, player);
                        foreach (FilterCheckProxy proxy in proxies)
                        {
                            CheckFilterData checkData = checker.Check(proxy, player);
                            if (!checkData.HitCaseOpp.Opp)
                                continue;

                            BuildStatsDataHelper.Fill(checkData, groups, hitGroups);
                            ushort shortId = checkData.FilterShortId;
                            StatData statData = data.GetStatData(shortId);
                            if (statData == null)
                                data.AddStatData(shortId, statData = new StatData());
                            statData.Update(checkData);
                            observer?.OnStatCaseOppsFound(checkData.HitCaseOpp.Case ? 1 : 0, 1);
                        }
                    }
                }

                if (observer != null)
                    observer.HandsProcessed++;
            }

            observer?.OnCalculatingStatsCompleted();
            return data;
        }
    }
}
