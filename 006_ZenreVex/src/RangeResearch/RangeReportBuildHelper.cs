/*
 * Lazily yields the database's players that meet a report's conditions. Each player goes through
 * the room, alias, regular or fish, colour marker, base stats and expression checks in that order
 * and is dropped at the first one he fails. Services, flags and the statistics provider are set up
 * once before the loop. Cancellation ends the enumeration, keeping the players already yielded.
 */
using System.Collections.Generic;
using System.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    public static partial class RangeReportBuildHelper
    {
        /// <summary>
        /// The players of the database that meet the report's conditions: room, alias, colour
        /// marker, regular or fish (by the game type's option), the base stats ranges and the
        /// report's expression (true over the player's statistics of the game type). A player
        /// without base stats is in the report only when its ranges let every player through.
        /// </summary>
        public static IEnumerable<NicknameRoom> FindPlayers(RangeReport report, CancellationToken cancellationToken, IRangeReportBuildObserver observer)
        {
            GameTypeOption gameType = ConfigGameTypes.I.GetGameTypeOrThrow(report.GameTypeOptionId);
            PlayerAlias alias = report.AliasId != 0 ? MultyEntityExtensions.GetEntity<PlayerAlias>(report.AliasId) : null;
            var baseStatsRepository = Workflow.Get<PlayersBaseStatsRepository>();
            var regHelper = Workflow.Get<IRegHelper>();
            var colorMarkersProvider = Workflow.Get<IColorMarkersProvider>();
            // Worked out once, so with default ranges no base stats are read at all; that is why a
            // player without base stats can still pass.
            bool hitsAllByStats = report.BaseStatsRange == null || BaseStatsRangeHelper.IsDefault(report.BaseStatsRange);
            bool byExpression = !string.IsNullOrWhiteSpace(report.Expression?.Value);
            var psds = new PsdFromDatabaseProvider { IgnoreReportData = true, PsdProtoModel = PlayerStatisticsData.RangeReseachTypeModel };

            foreach (PlayerHandsData playerData in Workflow.Get<PlayersRepository>().GetAllPlayers())
            {
                if (cancellationToken.IsCancellationRequested)
                    yield break;

                // Called before any check, so the observer counts every player looked at, not only
                // the ones found.
                observer?.OnFindingPlayerProcessed();

                if (playerData.AliasId > 0)
                    continue;

                NicknameRoom player = playerData.Player;

                if (report.Room != null && player.Room != report.Room.Value)
                    continue;

                if (alias != null && !alias.Contains(player))
                    continue;

                // When IsReg and IsFish are equal (both set or both clear), no reg or fish
                // condition applies. Otherwise the player's reg state must equal IsReg; with
                // IsFish alone, only players IsReg returns false for stay.
                if (report.IsReg != report.IsFish && regHelper.IsReg(player.Nickname, player.Room, gameType) != report.IsReg)
                    continue;

                // A player without a marker gives a null id, which never equals a non-empty
                // ColorMarkerId, so he is dropped.
                if (report.ColorMarkerId != System.Guid.Empty && colorMarkersProvider.GetMarker(player, gameType)?.ColorMarker?.Id != report.ColorMarkerId)
                    continue;

                if (!hitsAllByStats)
                {
                    BaseStats stats = baseStatsRepository.Get(player.Nickname, player.Room);
                    if (stats == null || !BaseStatsRangeHelper.Contains(report.BaseStatsRange, stats))
                        continue;
                }

                // A player without statistics data is judged over an empty GameTypeStatData; any
                // result other than a true bool drops him.
                if (byExpression && !(report.Expression.TryEvaluate(psds.GetPsd(player)?.GetGameTypeDataFull(gameType.Id) ?? new GameTypeStatData()) is bool hits && hits))
                    continue;

                observer?.OnPlayerFound();
                yield return player;
            }
        }
    }
}
