/*
 * Builds the logical HUD of one table for one hand. It takes shared services from Workflow and
 * fills a default StatisticsViewContext. It gathers the note groups of the popups in the profiles
 * and puts them on that context. Every player in the hand is then tried against every stat page
 * item of the profile's popup, and each pairing that passes the skip rules and display options
 * becomes a panel. Last come the menu, placed by HudDeltaHelper, and a showdown HUD when the hand
 * data carries one.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Database;
using ZenreVex.Entities;
using ZenreVex.Hud.Entities;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public partial class HudViewLogical
    {
        /// <summary>
        /// The HUD of a table for the hand of hudData: the default context of its panels, and a
        /// panel for each stat page item that hits for each seated player.
        /// </summary>
        public HudViewLogical(HudData hudData, HudTableArea hudArea, ISwitchProfileDialogObserver iSwitchProfileDialogObserver)
        {
            _session = LogSessions.Hud;
            _hudArea = hudArea;
            _hudData = hudData;
            // Shared services come from the Workflow registry rather than through constructor
            // parameters.
            _tablesPsdCache = Workflow.Get<TablesPsdCache>();
            _playerNotesProvider = Workflow.Get<PlayerNotesProvider>();
            _preflopChartsDetectionManager = Workflow.Get<PreflopChartsDetectionManager>();
            _heroIdProvider = Workflow.Get<HeroIdProvider>();

            // Created anew for each HUD instance, not shared between tables.
            DisplayDataChangedEventAggregator = new DisplayDataChangedEventAggregator();
            PlayerStacksizeDataChangedEventAggregator = new PlayerStacksizeDataChangedEventAggregator();

            var hand = hudData.Hand;
            var hero = hudData.PlayerOnPrefferedSeat;

            // The seats rotate so that the player on the preferred seat is shown there, as for the
            // showdown HUD.
            Offset = hero != null ? hero.SeatNmb - ConfigRooms.I.GetPreferedSeat(hand.TableSize, hand.Room) : 0;

            // Holds the fields common to all players; each player context is cloned from it inside
            // the loop, after the hero fields and note groups below are set. A null license answer
            // or subscription info counts as restricted through the ?? false.
            _statisticsViewContextDefault = new StatisticsViewContext
            {
                IsHud = true,
                IsDynamicHudEnabled = !DebugHotkeyTestZone.DisableDynamicHuds,
                IsEditorsPreview = hudData.IsEditorsPreview,
                IsReplayer = hudData.HandSource == HandSources.Replayer,
                IsLive = hand.IsLive,
                IsAnonimousTable = hand.IsAnonimousTable,
                IsPreflopChartsRestricted = !(LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor)?.IsSymmetric ?? false),
                HudProfile = hudData.HudProfile,
                PopupProfile = hudData.MainPopupProfile,
                TableHudManager = hudData.TableHudManager,
            };

            // Without a hero on the preferred seat, HeroPlayer and HeroId stay unset and Offset is
            // 0.
            if (hero != null)
            {
                var heroPlayer = hero.Nickname.ToNicknameRoom(hand.Room);
                _statisticsViewContextDefault.HeroPlayer = heroPlayer;
                _statisticsViewContextDefault.HeroId = _heroIdProvider.GetHeroId(heroPlayer);
            }

            // Set on the default context before any player context is cloned from it. The list is
            // also kept in _noteGroups.
            _noteGroups = _statisticsViewContextDefault.GetPopupsFromProfiles().SelectMany(x => x.GetAllNotesContainers()).Select(x => x.NoteGroup).ToList();
            _statisticsViewContextDefault.NoteGroups = _noteGroups;

            // Flattens the items of all stat pages. Every item is tried for every player, so the
            // work grows as players times items.
            var statPageItems = hudData.HudProfile.Popup.StatPages.SelectMany(x => x.StatPageItems).ToList();

            foreach (var playerInHand in hand.Players)
            {
                var player = playerInHand.Nickname.ToNicknameRoom(hand.Room);
                var isPreferedPlayer = playerInHand.Nickname == hero?.Nickname;
                // Each player gets a clone that carries that player and its table-stats mode, so
                // the default context itself never names a player.
                var context = _statisticsViewContextDefault.Clone().WithPlayer(player).TableStatsMode(hudData.IsInTableStatsMode(playerInHand.Nickname));
                var statisticsViewData = GetStatisticsViewData(playerInHand, hudData, context.IsTableStatsMode);
                // Null when no dynamic display data exists for this player or the list itself is
                // null; HitsDynamicOptions then receives null.
                var displayData = hudData.PlayerDynamicDisplayDatas?.FirstOrDefault(x => x.Player.Nickname == playerInHand.Nickname);

                foreach (var statPageItem in statPageItems)
                {
                    // Skips three cases: hero items not meant for the hero, every hero item in the
                    // replayer, and, while statistics are prohibited, items not marked to show
                    // anyway. Since && binds tighter than ||, the hero check and the prohibition
                    // check are independent.
                    if (isPreferedPlayer && (!statPageItem.ShowOnHero() || context.IsReplayer) ||
                        context.IsStatisticsProhibited && !statPageItem.ShouldBeShownIfStatisticsProhibited)
                    {
                        continue;
                    }

                    // Items without display options are always added. The three branches below are
                    // exclusive and tested in order, so an auto-import source takes precedence
                    // over the hand's state. Each branch passes 0 for a missing ContentFilterId.
                    if (statPageItem.DisplayOptions != null)
                    {
                        // An auto-imported hand has ended: its players are judged as they will sit
                        // in the next hand.
                        if (hudData.HandSource == HandSources.AutoImport)
                        {
                            if (!DisplayOptionsHelper.HitsInitialOptionsBasedOnPreviousHand(hand, playerInHand, hero, statPageItem.DisplayOptions, statisticsViewData.HandsCount,
                                    !statisticsViewData.IsReg, statisticsViewData.GameTypeStatData, statPageItem.ContentFilterId ?? 0))
                            {
                                continue;
                            }
                        }
                        else if (hand.IsInInitialState)
                        {
                            // A hand still in its initial state is judged by the hand-start checks
                            // only.
                            if (!DisplayOptionsHelper.HitsOnHandStart(hand, playerInHand, hero, statPageItem.DisplayOptions, statisticsViewData.HandsCount,
                                    !statisticsViewData.IsReg, statisticsViewData.GameTypeStatData, statPageItem.ContentFilterId ?? 0))
                            {
                                continue;
                            }
                        }
                        else if (!DisplayOptionsHelper.HitsInitialOptions(hand, playerInHand, hero, statPageItem.DisplayOptions, statisticsViewData.HandsCount,
                                     !statisticsViewData.IsReg, statisticsViewData.GameTypeStatData, statPageItem.ContentFilterId ?? 0) ||
                                 !DisplayOptionsHelper.HitsDynamicOptions(statPageItem.DisplayOptions, displayData))
                        {
                            // A hand already in progress must pass both the initial options and
                            // the dynamic options, against this player's display data.
                            continue;
                        }
                    }

                    // Reached only by items that passed every check above.
                    AddStatPageItem(statPageItem, playerInHand, hudData, statisticsViewData, context);
                }
            }

            // One menu per HUD, built from the default context rather than from any player
            // context.
            var menu = new HudMenuLogical(_statisticsViewContextDefault)
            {
                GameType = hudData.GameTypeOption,
                HudProfileId = hudData.HudProfile.Id,
                ISwitchProfileDialogObserver = iSwitchProfileDialogObserver,
                HudDeltaParams = new HudDeltaParams(hand.Room, hand.TableSize, hudData.GameType, 0, Guid.Empty, _statisticsViewContextDefault.IsReplayer),
                TableHwnd = hudData.TableHwnd,
                IsReplayer = _statisticsViewContextDefault.IsReplayer,
            };
            // The position comes from the delta params and the prescaled client area and gaps. The
            // menu is then pinned top-left with that position as its margin.
            var menuPosition = HudDeltaHelper.GetPosition(menu.HudDeltaParams, hudArea.PrescaledClientAreaSize, hudArea.PrescaledGapX, hudArea.PrescaledGapY);
            menu.WithMargin(menuPosition.X, menuPosition.Y, 0, 0).AlignTopLeft();
            AddLogicalChild(menu);

            // The showdown HUD is added last, after all panels and the menu.
            if (hudData.ShowdownHudInfo != null)
            {
                AddShowdownHud(hudData.ShowdownHudInfo, hudData, hudArea);
            }
        }
    }
}
