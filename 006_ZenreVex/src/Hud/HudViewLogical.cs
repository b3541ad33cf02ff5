/*
 * Keeps the HUD overlay for one poker table as a grid of positioned child views: per-player stat
 * page items, plus board and seat views for the last showdown. Update takes each new HudData
 * snapshot and keeps the previous one, so it can publish only changed dynamic display data and
 * hide or restore items for folded players. OnDynamicDisplayDataChanged drops items whose dynamic
 * display options no longer match and adds items that now do. HandleTableStatsModeSwitch rebuilds
 * a player's items against table-local statistics. Every child is placed by computing a point with
 * HudDeltaHelper.GetPosition from the table area's size and gaps, then applying it as a top-left
 * margin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Common;
using CalsaLia;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Database;
using ZenreVex.Entities;
using ZenreVex.Hud.Controls;
using ZenreVex.Hud.Entities;
using ZenreVex.Hud.Helpers;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Gurock.SmartInspect;
using Console = System.Console;

namespace ZenreVex.Hud
{
    public partial class HudViewLogical : GridLogical
    {
        private readonly PlayerNotesProvider _playerNotesProvider;
        private readonly TablesPsdCache _tablesPsdCache;
        public DisplayDataChangedEventAggregator DisplayDataChangedEventAggregator;
        public PlayerStacksizeDataChangedEventAggregator PlayerStacksizeDataChangedEventAggregator;
        /// <summary>
        /// Seat rotation passed to SeatNmb.Offset together with the table size in AddStatPageItem,
        /// so stat items are placed by rotated seat rather than raw seat number.
        /// </summary>
        public int Offset;
        private readonly List<NoteGroup> _noteGroups;
        private readonly StatisticsViewContext _statisticsViewContextDefault;
        /// <summary>
        /// The snapshot that was current before the latest Update call. Update compares against it
        /// so it publishes only dynamic display data that is new or has changed.
        /// </summary>
        private HudData _oldHudData;
        private HudData _hudData;
        private readonly HudTableArea _hudArea;
        private readonly SessionAdvanced _session;
        private readonly PreflopChartsDetectionManager _preflopChartsDetectionManager;
        private HeroIdProvider _heroIdProvider;

        /// <summary>
        /// Runs the constructor through Task.Factory.StartNew, so the caller awaits construction
        /// instead of blocking on it, and gets the finished instance as the task result.
        /// </summary>
        public static async Task<HudViewLogical> InitAsync(HudData hudData, HudTableArea hudArea, ISwitchProfileDialogObserver iSwitchProfileDialogObserver)
        {
            return await Task.Factory.StartNew(() => new HudViewLogical(hudData, hudArea, iSwitchProfileDialogObserver));
        }

        /// <summary>
        /// Applies a new snapshot in several steps. For each player's dynamic data, it publishes
        /// changes, removes items when the fold settings apply, and in replayer mode re-adds items
        /// that should show. It then raises a stack-size notification for every player in the hand.
        /// Any exception after the null check is logged as a warning and swallowed, so one bad
        /// snapshot leaves the current children in place.
        /// </summary>
        public void Update(HudData hudData)
        {
            if (hudData == null)
            {
                throw new ArgumentNullException("hudData");
            }

            _session.EnterMethod("HudViewLogical.Update");

            try
            {
                // The old snapshot must be saved before it is overwritten, because the per-player
                // loop below reads _oldHudData to find the previous data.
                _oldHudData = _hudData;
                _hudData = hudData;

                hudData.LogPlayerDynamicDisplayDatas(_session);

                foreach (var displayData in hudData.PlayerDynamicDisplayDatas)
                {
                    var isDataForPreferedPlayer = displayData.Player.Nickname == hudData.PlayerOnPrefferedSeat?.Nickname;
                    // When the old hand was still in its initial state, its data is ignored, so
                    // the null forces a publish for every player at the start of a hand.
                    var playedDisplayData = !_oldHudData.IsInitialHandState ? _oldHudData.PlayerDynamicDisplayDatas?.FirstOrDefault(x => object.Equals(x.Player.Nickname, displayData.Player.Nickname)) : null;

                    if (!_statisticsViewContextDefault.IsRestrictionsApplied && _statisticsViewContextDefault.IsDynamicHudEnabled)
                    {
                        // Publishes on first sight of a player or when Equals reports a
                        // difference. Identical repeated snapshots therefore raise no events.
                        if (playedDisplayData == null || !displayData.Equals(playedDisplayData))
                        {
                            OnDynamicDisplayDataChanged(displayData);

                            DisplayDataChangedEventAggregator.Publish(displayData);
                        }
                    }

                    // Fold handling runs only when statistics are allowed. For live or
                    // unverified-live hands, it also runs only if the hand has a hero.
                    if (!_statisticsViewContextDefault.IsStatisticsProhibited && (!_hudData.Hand.IsLive && !_hudData.Hand.IsLiveUnverified || _hudData.Hand.HasHero))
                    {
                        // && binds tighter than ||, so the replayer exclusion applies only to the
                        // hero-folded branch. A folded player is hidden whenever HideHudIfFolded
                        // is set, even in the replayer.
                        if (displayData.IsFolded && ConfigHudGeneral.I.HideHudIfFolded || displayData.IsHeroFolded && ConfigHudGeneral.I.HideHudIfHeroFolded && !_statisticsViewContextDefault.IsReplayer)
                        {
                            // ToList takes a copy first, so Children can be changed inside the
                            // loop below without breaking the enumeration.
                            var toRemove = Children.OfType<StatPageItemViewLogical>().Where(x => x.Player.Equals(displayData.Player)).ToList();

                            foreach (var statPageItemViewLogical in toRemove)
                            {
                                // A stats table that still has cells to show after a fold stays
                                // and is told about the fold. Any other item is removed outright.
                                if (statPageItemViewLogical.FirstChild is StatsTableViewLogical statsTableViewLogical)
                                {
                                    if (statsTableViewLogical.HasCellsToShowAfterFold())
                                    {
                                        statsTableViewLogical.OnPlayerFolded();
                                    }
                                    else
                                    {
                                        Children.Remove(statPageItemViewLogical);
                                    }
                                }
                                else
                                {
                                    Children.Remove(statPageItemViewLogical);
                                }
                            }

                            // Set whenever matching items were found, even if every one was kept
                            // and only notified of the fold.
                            if (toRemove.Count > 0)
                            {
                                RequiresUpdate = true;
                            }
                        }
                    }

                    // In the replayer with fold hiding on, a player who is not folded gets back
                    // any items that an earlier fold removed.
                    if (_statisticsViewContextDefault.IsReplayer && !displayData.IsFolded && ConfigHudGeneral.I.HideHudIfFolded)
                    {
                        // Reuses the context of an item this player already has, so table-stats
                        // mode and alias buffering carry over. Otherwise it clones the default
                        // context for this player.
                        var tableStatsContext = AddOrGetTableStatsContext(displayData.Player) ??
                                                _statisticsViewContextDefault.Clone().WithPlayer(displayData.Player).TableStatsMode(hudData.IsInTableStatsMode(displayData.Player.Nickname));

                        var statisticsViewData = GetStatisticsViewData(hudData.Hand.FindPlayer(displayData.Player.Nickname), hudData, tableStatsContext.IsTableStatsMode);

                        var statPageItems = hudData.HudProfile.Popup.StatPages.SelectMany(x => x.StatPageItems).ToList();

                        foreach (var statPageItem in statPageItems)
                        {
                            // The hero's items are skipped in the replayer, or when the item is
                            // not marked to show on the hero. Items are also skipped when
                            // statistics are prohibited, unless the item is allowed to show
                            // anyway.
                            if (isDataForPreferedPlayer && (!statPageItem.ShowOnHero() || _statisticsViewContextDefault.IsReplayer) ||
                                tableStatsContext.IsStatisticsProhibited && !statPageItem.ShouldBeShownIfStatisticsProhibited)
                            {
                                continue;
                            }

                            if (statPageItem.DisplayOptions != null)
                            {
                                // At hand start, only the start-of-hand options are checked. Later
                                // in the hand, both the initial options and the dynamic options
                                // must match.
                                if (hudData.Hand.IsInInitialState)
                                {
                                    if (!DisplayOptionsHelper.HitsOnHandStart(hudData.Hand, statisticsViewData.PlayerInHand, hudData.PlayerOnPrefferedSeat,
                                            statPageItem.DisplayOptions, statisticsViewData.HandsCount, !statisticsViewData.IsReg, statisticsViewData.GameTypeStatData, statPageItem.ContentFilterId ?? 0))
                                    {
                                        continue;
                                    }
                                }
                                else if (!DisplayOptionsHelper.HitsInitialOptions(hudData.Hand, statisticsViewData.PlayerInHand, hudData.PlayerOnPrefferedSeat,
                                             statPageItem.DisplayOptions, statisticsViewData.HandsCount, !statisticsViewData.IsReg, statisticsViewData.GameTypeStatData, statPageItem.ContentFilterId ?? 0) ||
                                         !DisplayOptionsHelper.HitsDynamicOptions(statPageItem.DisplayOptions, hudData.PlayerDynamicDisplayDatas.FirstOrDefault(x => x.Player.Equals(displayData.Player))))
                                {
                                    continue;
                                }
                            }

                            var existingPageItemLogical = Children.OfType<StatPageItemViewLogical>().FirstOrDefault(
                                x => x.StatPageItem == statPageItem && x.Player.Equals(displayData.Player));

                            // An item that already exists is not duplicated. If it hid cells
                            // because of a fold, those cells are restored from the current data.
                            if (existingPageItemLogical != null)
                            {
                                if (existingPageItemLogical.FirstChild is StatsTableViewLogical statsTableViewLogical)
                                {
                                    if (statsTableViewLogical.HasRemovedCellsDueToPlayerFold)
                                    {
                                        statsTableViewLogical.OnPlayerFoldRollback(displayData);
                                    }
                                }
                            }
                            else
                            {
                                AddStatPageItem(statPageItem, statisticsViewData.PlayerInHand, hudData, statisticsViewData, tableStatsContext);

                                RequiresUpdate = true;
                            }
                        }
                    }
                }

                // Raised for every player on every Update, whether or not the stack changed.
                foreach (var playerInHand in hudData.Hand.Players)
                {
                    PlayerStacksizeDataChangedEventAggregator.OnStacksizeDataChanged(playerInHand, hudData.Hand.Room);
                }

                LogChildren();
            }
            catch (Exception e)
            {
                LogSessions.Hud.LogExceptionUnique("in HudViewLogical.Update", e, null, Level.Warning);
            }

            // Placed after the catch, so it pairs with EnterMethod even when an exception was
            // swallowed. The null check throws before EnterMethod, so that path logs neither call.
            _session.LeaveMethod("HudViewLogical.Update");
        }

        /// <summary>
        /// Uses the integrated alias's id when the nickname has one in this room. Otherwise it
        /// builds a key for the single nickname and room.
        /// </summary>
        private PlayerAliasKey GetPlayerAliasKey(PlayerInHand playerInHand, Rooms room)
        {
            PlayerAlias playerAlias = AliasHelper.FindIntegratedAlias(playerInHand.Nickname, room);
            return playerAlias != null
                ? new PlayerAliasKey {AliasId = playerAlias.Id}
                : playerInHand.Nickname.ToPlayerAliasKey(room);
        }

        /// <summary>
        /// The same lookup as the overload above, for callers that hold a NicknameRoom instead of a
        /// PlayerInHand and room.
        /// </summary>
        private PlayerAliasKey GetPlayerAliasKey(NicknameRoom nicknameRoom)
        {
            PlayerAlias playerAlias = AliasHelper.FindIntegratedAlias(nicknameRoom.Nickname, nicknameRoom.Room);

            return playerAlias != null
                ? new PlayerAliasKey {AliasId = playerAlias.Id}
                : nicknameRoom.Nickname.ToPlayerAliasKey(nicknameRoom.Room);
        }

        /// <summary>
        /// Builds the data one stat item renders. With getTablePsd set, statistics come from the
        /// per-table cache, keyed by window handle and zoom flag. Otherwise they come from the
        /// global cache by alias key. Notes are always read by the alias key.
        /// </summary>
        private StatisticsViewData GetStatisticsViewData(PlayerInHand playerInHand, HudData hudData, bool getTablePsd, PlayerAliasKey playerAliasKey = default)
        {
            PlayerStatisticsData playerStatData;

            // A default key means the caller passed none, so it is derived here.
            // OnDynamicDisplayDataChanged passes its own key to skip this step.
            if (playerAliasKey.IsDefault())
            {
                playerAliasKey = GetPlayerAliasKey(playerInHand, hudData.Hand.Room);
            }

            if (getTablePsd)
            {
                playerStatData = _tablesPsdCache.FindPsd(new TablePsdCacheId { TableHwnd = hudData.TableHwnd, IsZoom = hudData.GameType.IsZoom }, playerInHand.Nickname);

                // A player with no table statistics yet gets an empty record carrying only the
                // nickname and room. The hand count and game-type data below are then read from
                // that empty record.
                if (playerStatData == null)
                {
                    playerStatData = new PlayerStatisticsData
                    {
                        Player = playerInHand.Nickname.ToNicknameRoom(hudData.Hand.Room),
                    };
                }
            }
            else
            {
                playerStatData = PsdCacheHelper.GetPsd(playerAliasKey);
            }

            var statisticsViewData = new StatisticsViewData
            {
                PlayerAliasKey = getTablePsd ? PlayerAliasKey.FromSinglePlayer(playerInHand.Nickname, hudData.Hand.Room) : playerAliasKey,
                Psd = playerStatData,
                HandsCount = playerStatData.GetHandsCount(hudData.Hand.GameTypeOption.Id),
                GameTypeStatData = playerStatData.GetGameTypeDataFull(hudData.Hand.GameTypeOption.Id),
                CurrentHand = hudData.Hand,
                GameTypeOption = hudData.Hand.GameTypeOption,
                NoteGroups = _noteGroups,
                PlayerNotes = PlayerAliasNotesProvider.GetNotes(playerAliasKey),
                FilterIdsWithNotes = PlayerAliasNotesProvider.GetNotes(playerAliasKey).GetFilterIdsWithNotes(),
                PlayerInHand = playerInHand,
                PlayerDynamicDisplayData = hudData.PlayerDynamicDisplayDatas?.FirstOrDefault(x => x.Player.Nickname == playerInHand.Nickname),
            };

            return statisticsViewData;
        }

        /// <summary>
        /// Creates one stat page item view for a seat and appends it as a child at its computed
        /// position. It does not set RequiresUpdate; every caller does that itself.
        /// </summary>
        private void AddStatPageItem(
            StatPageItem statPageItem,
            PlayerInHand player,
            HudData hudData,
            StatisticsViewData statisticsViewData,
            StatisticsViewContext tableStatsContext)
        {
            if (statPageItem == null)
            {
                throw new ArgumentNullException("statPageItem");
            }

            if (player == null)
            {
                throw new ArgumentNullException("player");
            }

            if (hudData == null)
            {
                throw new ArgumentNullException("hudData");
            }

            if (hudData.Hand == null)
            {
                throw new ArgumentNullException($"{nameof(hudData)}.{nameof(hudData.Hand)}");
            }

            // Without a table area no position can be computed, so the item is logged and not
            // added.
            if (_hudArea == null)
            {
                LogSessions.Hud.LogWarning($"Failed to add statpageitem \"{statPageItem.Content}\" for player \"{player.Nickname}\"(hand #{hudData.Hand.GameNumber}) because _hudArea (HudTableArea) is null in HudViewLogical.AddStatPageItem");

                return;
            }

            var seatNmb = player.SeatNmb.Offset(hudData.Hand.TableSize, Offset);

            // The seat number already includes the Offset rotation, and IdInPage tells apart items
            // placed around the same seat.
            var hudDeltaParams = new HudDeltaParams(hudData.Hand.Room, hudData.Hand.TableSize, hudData.GameType, seatNmb, statPageItem.IdInPage, _statisticsViewContextDefault.IsReplayer);

            var statPageItemViewLogical = new StatPageItemViewLogical(statPageItem, statisticsViewData, tableStatsContext, hudDeltaParams);

            var position = HudDeltaHelper.GetPosition(hudDeltaParams, _hudArea.PrescaledClientAreaSize, _hudArea.PrescaledGapX, _hudArea.PrescaledGapY);

            // A left and top margin with top-left alignment puts the child at an absolute point
            // inside the grid.
            statPageItemViewLogical.WithMargin(position.X, position.Y, 0, 0).AlignTopLeft();

            AddLogicalChild(statPageItemViewLogical);
        }

        /// <summary>
        /// Adds the last showdown's board view and one view per seat. It returns without adding
        /// anything when there are no seat infos or when showing the last showdown is turned off.
        /// </summary>
        private void AddShowdownHud(ShowdownHudInfo info, HudData hudData, HudTableArea tableArea)
        {
            if (info.SeatInfos == null || info.SeatInfos.Count == 0)
            {
                return;
            }

            if (!ConfigHudGeneral.I.ShowLastShowdown)
            {
                return;
            }

            if (info.Board != null)
            {
                // The board is placed using seat 0 and an empty item id. The showdown flag selects
                // the showdown layout.
                var boardHudDeltaParams = new HudDeltaParams(hudData.Hand.Room, hudData.Hand.TableSize, hudData.GameType, 0, Guid.Empty, displayShowdownData: true);

                // The size comes from the tableArea argument, but the gaps come from the _hudArea
                // field.
                var boardHudDeltaParamsPosition = HudDeltaHelper.GetPosition(boardHudDeltaParams, tableArea.PrescaledClientAreaSize, _hudArea.PrescaledGapX,_hudArea.PrescaledGapY);

                var showdownHudViewLogical = new ZenreVex.Hud.Controls.ShowdownHudBoardViewLogical(info.Board, _statisticsViewContextDefault, boardHudDeltaParams);

                showdownHudViewLogical.WithMargin(boardHudDeltaParamsPosition.X, boardHudDeltaParamsPosition.Y, 0, 0).AlignTopLeft();

                AddLogicalChild(showdownHudViewLogical);
            }

            foreach (var seatInfo in info.SeatInfos)
            {
                // Rotates seats relative to the hero's seat by config. For example, with the hero
                // on seat 5 and a preferred seat of 3, heroIndex is 2, and each seat number is
                // passed to Offset with 2. With no hero, the offset is 0.
                var heroIndex = info.Hand.HeroPlayerByConfig != null ? info.Hand.HeroPlayerByConfig.SeatNmb - ConfigRooms.I.GetPreferedSeat(hudData.Hand.TableSize, hudData.Hand.Room) : 0;

                var offsetSeatNmb = seatInfo.SeatNmb.Offset(info.Hand.TableSize, heroIndex);

                var hudDeltaParams = new HudDeltaParams(hudData.Hand.Room, hudData.Hand.TableSize, hudData.GameType, offsetSeatNmb, Guid.Empty, displayShowdownData: true);

                var deltaParamsPosition = HudDeltaHelper.GetPosition(hudDeltaParams, tableArea.PrescaledClientAreaSize, _hudArea.PrescaledGapX,_hudArea.PrescaledGapY);

                // The view keeps the raw seat number. Only its position uses the rotated seat.
                var showdownHudViewLogical = new ZenreVex.Hud.Controls.ShowdownHudSeatViewLogical(seatInfo.SeatNmb, _statisticsViewContextDefault, hudDeltaParams, seatInfo);

                showdownHudViewLogical.WithMargin(deltaParamsPosition.X, deltaParamsPosition.Y, 0, 0).AlignTopLeft();

                AddLogicalChild(showdownHudViewLogical);
            }
        }

        /// <summary>
        /// Entry point for new showdown data. RequiresUpdate is set even when AddShowdownHud
        /// returns early because there are no seat infos.
        /// </summary>
        public void HandleShowdownHudInfoChanged(ShowdownHudInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            if (!ConfigHudGeneral.I.ShowLastShowdown)
            {
                return;
            }

            AddShowdownHud(info, _hudData, _hudArea);

            RequiresUpdate = true;
        }

        /// <summary>
        /// Reacts to one player's new dynamic data. It first removes that player's items whose
        /// dynamic options no longer match, then adds stat items that now match and are not shown
        /// yet. The preferred-seat player is ignored, as is any call while statistics are
        /// prohibited or the dynamic HUD is off.
        /// </summary>
        public void OnDynamicDisplayDataChanged(PlayerDynamicDisplayData displayData)
        {
            var isDataForPreferedPlayer = displayData.Player.Nickname == _hudData.PlayerOnPrefferedSeat?.Nickname;

            if (isDataForPreferedPlayer)
            {
                return;
            }

            if (_statisticsViewContextDefault.IsStatisticsProhibited)
            {
                return;
            }

            if (!_statisticsViewContextDefault.IsDynamicHudEnabled)
            {
                return;
            }

            var tableStatsContext = AddOrGetTableStatsContext(displayData.Player) ??
                                    _statisticsViewContextDefault.Clone().WithPlayer(displayData.Player).TableStatsMode(_hudData.IsInTableStatsMode(displayData.Player.Nickname));

            // Items without DisplayOptions are never removed here; only items whose options fail
            // the dynamic check are.
            var visible = Children.OfType<StatPageItemViewLogical>().Where(x => x.Player.Equals(displayData.Player) && x.StatPageItem.DisplayOptions != null &&
                                                                                !DisplayOptionsHelper.HitsDynamicOptions(x.StatPageItem.DisplayOptions, displayData)).Cast<FrameworkElementLogical>().ToList();

            visible.ForEach(x =>
            {
                if (x.FirstChild is StatsTableViewLogical statsTableViewLogical)
                {
                    if (statsTableViewLogical.HasCellsToShowAfterFold())
                    {
                        statsTableViewLogical.OnPlayerFolded();
                        // Marked as removed even when the view stays because it still has cells to
                        // show after the fold.
                        x.IsRemovedFromVisualTree = true;
                        return;
                    }
                }
                
                Children.Remove(x);
                
                x.IsRemovedFromVisualTree = true;
            });

            if (visible.Count > 0)
            {
                RequiresUpdate = true;
            }

            var playerInHand = _hudData.Hand.FindPlayer(displayData.Player.Nickname);

            // Compared by reference. The hero by config gets removals above but never additions.
            if (_hudData.Hand.HeroPlayerByConfig != null && _hudData.Hand.HeroPlayerByConfig == playerInHand)
            {
                return;
            }

            var playerAliasKey = GetPlayerAliasKey(displayData.Player);

            var playerStatData = PsdCacheHelper.GetPsd(playerAliasKey);

            // A player with no cached statistics counts as 0 hands and has no game-type data.
            var handsCount = playerStatData?.GetHandsCount(_hudData.Hand.GameTypeOption.Id) ?? 0;

            var gameTypeStatData = playerStatData?.GetGameTypeDataFull(_hudData.Hand.GameTypeOption.Id);

            var statPageItems = _hudData.HudProfile.Popup.StatPages.SelectMany(x => x.StatPageItems).Where(x =>
            {
                // An item qualifies if its options can match later in the hand, or, in the
                // replayer, if it hides on fold or fold hiding is on for an unfolded player. In
                // either case, both the dynamic and the initial options must also match.
                var hitsOptions = x.DisplayOptions != null &&
                                  (x.DisplayOptions.CanMissOnStartButHitOnAction() ||
                                   _statisticsViewContextDefault.IsReplayer && (x.DisplayOptions.HideWhenPlayerFolded || ConfigHudGeneral.I.HideHudIfFolded && !displayData.IsFolded)) &&
                                  DisplayOptionsHelper.HitsDynamicOptions(x.DisplayOptions, displayData) &&
                                  DisplayOptionsHelper.HitsInitialOptions(_hudData.Hand, playerInHand, _hudData.PlayerOnPrefferedSeat, x.DisplayOptions, handsCount, !playerInHand.IsReg, gameTypeStatData, x.ContentFilterId ?? 0);

                // An item that fails the options check is still kept in one case. That case is an
                // item without DisplayOptions, in the replayer, with fold hiding on, for a player
                // who has not folded.
                if (!hitsOptions && (!_statisticsViewContextDefault.IsReplayer || x.DisplayOptions != null || !ConfigHudGeneral.I.HideHudIfFolded || displayData.IsFolded))
                {
                    return false;
                }

                // Skips any item already shown for this player with the same IdInPage, so repeated
                // calls do not stack duplicates.
                return !Children.OfType<StatPageItemViewLogical>().Any(y => y.StatPageItem.IdInPage == x.IdInPage && y.Player.Equals(displayData.Player));
            });

            foreach (var statPageItem in statPageItems)
            {
                AddStatPageItem(statPageItem, playerInHand, _hudData, GetStatisticsViewData(playerInHand, _hudData, tableStatsContext.IsTableStatsMode, playerAliasKey), tableStatsContext);

                RequiresUpdate = true;
            }
        }

        /// <summary>
        /// Rebuilds every item of one nickname when table-stats mode is switched on or off for that
        /// player. Each item keeps its own context object, so alias keys saved in the buffer
        /// survive the rebuild.
        /// </summary>
        public void HandleTableStatsModeSwitch(string nickname, bool isTableStatsActivated)
        {
            if (nickname == null)
            {
                throw new ArgumentNullException("nickname");
            }

            if (_statisticsViewContextDefault.IsStatisticsProhibited)
            {
                return;
            }

            var visible = Children.OfType<StatPageItemViewLogical>().Where(x => x.Player.HasValue && x.Player.Value.Nickname == nickname).ToList();

            if (visible.Count == 0)
            {
                return;
            }

            var player = _hudData.Hand.FindPlayer(nickname);

            if (player == null)
            {
                return;
            }

            foreach (var statPageItemViewLogical in visible)
            {
                if (isTableStatsActivated)
                {
                    // Only alias keys are swapped. Switching on saves the item's key in
                    // PlayerAliasKeyBuf and puts a single-player key for the context's player in
                    // its place.
                    if (statPageItemViewLogical.Context.PlayerAliasKey.HasValue && statPageItemViewLogical.Context.PlayerAliasKey.Value.IsAlias && statPageItemViewLogical.Context.Player.HasValue)
                    {
                        statPageItemViewLogical.Context.PlayerAliasKeyBuf = statPageItemViewLogical.PlayerAliasKey;

                        statPageItemViewLogical.Context.PlayerAliasKey = PlayerAliasKey.FromSinglePlayer(statPageItemViewLogical.Context.Player.Value);
                    }
                }
                else
                {
                    // Switching off restores the saved key and clears the buffer. An item that was
                    // never swapped keeps its key.
                    if (statPageItemViewLogical.Context.PlayerAliasKeyBuf != null)
                    {
                        statPageItemViewLogical.Context.PlayerAliasKey = statPageItemViewLogical.Context.PlayerAliasKeyBuf;

                        statPageItemViewLogical.Context.PlayerAliasKeyBuf = null;
                    }
                }

                // The old view is dropped and a new one is added with statistics from the newly
                // selected source, at a freshly computed position.
                RemoveLogicalChild(statPageItemViewLogical);

                AddStatPageItem(
                    statPageItemViewLogical.StatPageItem,
                    player,
                    _hudData,
                    GetStatisticsViewData(player, _hudData, isTableStatsActivated),
                    statPageItemViewLogical.Context);
            }

            RequiresUpdate = true;
        }

        /// <summary>
        /// Searches only the direct children of each stat page item and returns the first stats
        /// table view whose table matches by ==, or null.
        /// </summary>
        public StatsTableViewLogical FindStatsTableViewLogical(StatsTable statsTable)
        {
            return Children.OfType<StatPageItemViewLogical>().SelectMany(x => x.Children).OfType<StatsTableViewLogical>().FirstOrDefault(x => x.StatTable == statsTable);
        }

        /// <summary>
        /// Recomputes positions after the table window is resized, using the given area rather than
        /// the stored _hudArea. This happens only when the HUD is shown on the sides of the table.
        /// </summary>
        public void OnTableSizeChanged(HudTableArea hudArea)
        {
            if (!ConfigRooms.I.ShowHudOnSidesOfTable)
            {
                return;
            }
            
            try
            {
                foreach (var child in Children)
                {
                    // Children that are neither stat items nor menus keep this default point, so
                    // their margin becomes zero.
                    Point point = new Point();

                    if (child is StatPageItemViewLogical pagedItem)
                    {
                        point = HudDeltaHelper.GetPosition(pagedItem.HudDeltaParams, hudArea.PrescaledClientAreaSize, hudArea.PrescaledGapX,hudArea.PrescaledGapY);
                    }
                    else if (child is HudMenuLogical menu)
                    {
                        point = HudDeltaHelper.GetPosition(menu.HudDeltaParams, hudArea.PrescaledClientAreaSize, hudArea.PrescaledGapX,hudArea.PrescaledGapY);
                    }

                    child.Margin = new Thickness(point.X, point.Y, 0, 0);
                    // The margin is also copied onto the existing root view, so the change shows
                    // without rebuilding the visual.
                    child.RootView.Margin = child.Margin;
                }
            }
            catch (Exception e)
            {
                LogSessions.Main.LogExceptionUnique("in HudViewLogical.OnTableSizeChanged", e, null, Level.Warning);
            }
        }

        public override FrameworkElement GetRootView()
        {
            // Snapping to device pixels keeps the overlay's edges and text on whole pixels.
            FrameworkElement rootElement = base.GetRootView();
            rootElement.SnapsToDevicePixels = true;
            return rootElement;
        }

        /// <summary>
        /// Returns the context of the first item shown for the player, or null when the player has
        /// none. Callers then clone the default context. Nothing is added here.
        /// </summary>
        private StatisticsViewContext AddOrGetTableStatsContext(NicknameRoom player)
        {
            var tableStatsStat = Children.OfType<StatPageItemViewLogical>().FirstOrDefault(x => x.Player.Equals(player));

            return tableStatsStat?.Context;
        }

#region logging
        /// <summary>
        /// Only when the session is on, logs the visible stat items grouped by alias title, with
        /// each item's id, margin and content. It then logs, for each player in the hand, the cell
        /// text of every stats table item whose alias key contains that nickname.
        /// </summary>
        private void LogChildren()
        {
            if (_session.IsOn())
            {
                var visible = new Dictionary<string, List<StatPageItemViewLogical>>();

                foreach (var statPageItemViewLogical in Children.OfType<StatPageItemViewLogical>())
                {
                    visible.AddOrAddToList(statPageItemViewLogical.PlayerAliasKey.TitleUncachedOrThrow, statPageItemViewLogical);
                }

                var list = new InspectorViewerContext();

                foreach (var kvp in visible)
                {
                    list.StartGroup(kvp.Key);

                    foreach (var statPageItemViewLogical in kvp.Value)
                    {
                        list.AppendKeyValue(statPageItemViewLogical.StatPageItem.IdInPage.ToString(), string.Format("Position = {0}, Content = {1}", statPageItemViewLogical.Margin, statPageItemViewLogical.StatPageItem.Content));
                    }
                }

                _session.LogCustomContext("Visible StatPageItems", LogEntryType.Text, list);

                _hudData.Hand.Players.ForEach(player =>
                {
                    // A new viewer context is built and disposed for each player, so each player's
                    // tables are logged as a separate entry.
                    using (var context = new DataViewerContext())
                    {
                        var visibleStatsTables = Children.OfType<StatPageItemViewLogical>().Where(x => x.PlayerAliasKey.ContainsPlayerUncached(player.Nickname) && x.StatPageItem.Content is StatsTable);

                        foreach (var statPageItemViewLogical in visibleStatsTables)
                        {
#pragma warning disable SI0501
                            context.AppendLine("*****" + statPageItemViewLogical.StatPageItem.IdInPage + "*******");
#pragma warning restore SI0501
                            context.AppendText(statPageItemViewLogical.FirstChild.Cast<StatsTableViewLogical>().GetCellsString());
                            context.AppendLine(" ");
                            context.AppendLine(" ");
                        }

                        _session.LogCustomContext("VisibleStatsTables[" + player.Nickname + "]", LogEntryType.Text, context);
                    }
                });
            }
        }
#endregion logging
    }
}
