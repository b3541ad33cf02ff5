/*
 * Builds the HudData objects the HUD is drawn from. There are two variants: one for the start of a
 * hand and one for a later action in it. Both resolve a HUD profile, either the one passed in or
 * one looked up by game type, and return null with a warning when none exists. Replayer sources
 * must supply a view model. The hand-start variant leaves per-player dynamic data empty and adds
 * showdown info. The action variant runs every display filter of the profile's popup proxy through
 * a HandAnalyzer. It records which filter ids each player matched and builds per-player dynamic
 * data from that. Both providers are resolved once, in the static constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Hud.Entities;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer;
using Common;
using Gurock.SmartInspect;
using System.Runtime.CompilerServices;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Provides methods to create HudData
    /// </summary>
    public class HudDataHelper
    {
        private static readonly HudProfileProxyProvider HudProfileProxyProvider;
        /// <summary>
        /// Public and writable, so code outside this class can replace the provider used by both
        /// methods.
        /// </summary>
        public static IProfileForGametypeProvider ProfileForGametypeProvider;

        static HudDataHelper()
        {
            HudProfileProxyProvider = Workflow.Get<HudProfileProxyProvider>();
            ProfileForGametypeProvider = Workflow.Get<IProfileForGametypeProvider>();
        }

        /// <summary>
        /// Создает данные для построения HUD на начало раздачи.
        /// Ими можно пользоваться для первоначального построения HUD на столе.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HudData? GetHudDataOnHandStart(
            Hand hand, HandSources handSource, PlayerInHand playerOnPrefferedSeat, SessionAdvanced logSes,
            List<string> playersInTableStatsMode,
            HudProfile? hudProfile = null, ReplayerViewModel? replayerHandViewModel = null)
        {
            // A caller-supplied profile always wins over the game-type lookup.
            hudProfile = hudProfile ?? ProfileForGametypeProvider.GetHudProfile(hand.GameType);
            if (hudProfile == null)
            {
                logSes.LogErrorUnqiue("HudProfile for GameTypeOption = {0} is null in the ReplayerHudController.OnHandStateChanged", null, Level.Warning);
                // A missing profile is not treated as an error: the caller gets null and must skip
                // drawing the HUD.
                return null;
            }

            // This check runs after the profile lookup, so a replayer call with no view model
            // returns null instead of throwing when no profile exists.
            if (handSource == HandSources.Replayer && replayerHandViewModel == null)
            {
                throw new InvalidOperationException("ReplayerViewModel should be specified for replayer HUD");
            }

            // Start-of-hand data is flagged as initial and carries no per-player dynamic data or
            // hit filters. The preferred seat falls back to the hero, then to the sitting-out
            // hero.
            return new HudData
            {
                Hand = hand,
                PlayersInTableStatsMode = playersInTableStatsMode,
                GameTypeOption = hand.GameTypeOption,
                IsInitialHandState = true,
                HandSource = handSource,
                HudProfile = hudProfile,
                ReplayerViewModel = replayerHandViewModel,
                TableHwnd = hand.TableHwnd,
                TableName = hand.TableName,
                PlayerDynamicDisplayDatas = null,
                PlayerOnPrefferedSeat = playerOnPrefferedSeat ?? hand.HeroPlayer ?? hand.HeroPlayerSitOuted,
                HudPopupProxy = HudProfileProxyProvider.GetProxy(hudProfile.Id),
                MainPopupProfile = ProfileForGametypeProvider.GetPopupProfile(hand.GameType),
                DynamicMessage = hand.DynamicMessage,
                ShowdownHudInfo = ShowdownHudInfo.FromHand(hand)
            };
        }

        /// <summary>
        /// Создает данные для построения HUD на определенное действие в определенной раздаче.
        /// Ими можно пользоваться для дальнейшей перестройки HUD на действия после первоначального построения на начало раздачи.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HudData? GetHudDataOnActionInHand(
            Hand hand, HandSources handSource, PlayerInHand playerOnPrefferedSeat, SessionAdvanced logSes,
            List<string> playersInTableStatsMode,
            HudProfile? hudProfile = null, ReplayerViewModel? replayerHandViewModel = null) 
        {
            // Action data requires a real table handle, while the hand-start variant accepts a
            // zero handle.
            if (hand.TableHwnd == IntPtr.Zero)
            {
                throw new InvalidOperationException("hand.TableHwnd can't be zero");
            }

            // Unlike the hand-start variant, both argument checks here run before the profile
            // lookup, so bad arguments throw even when no profile exists.
            if (handSource == HandSources.Replayer && replayerHandViewModel == null)
            {
                throw new InvalidOperationException("ReplayerViewModel should be specified for replayer HUD");
            }

            hudProfile = hudProfile ?? ProfileForGametypeProvider.GetHudProfile(hand.GameType);
            if (hudProfile == null)
            {
                logSes.LogErrorUnqiue("HudProfile for GameTypeOption = {0} is null in the ReplayerHudController.OnHandStateChanged", null, Level.Warning);
                return null;
            }
            var popupProxy = HudProfileProxyProvider.GetProxy(hudProfile.Id);

            #region Проход по всем HUD-елементам и получение фильтров, которым попал текущий игрок

            var handAnalyzer = new HandAnalyzer(hand, new ActionHitsRanges());
            // Maps each nickname to the ids of the filters that player matched; it stays empty
            // when the profile has no popup proxy.
            var playersHitedFilters = new Dictionary<string, List<int>>();

            if (popupProxy != null)
            {
                foreach (var filterCheckProxy in popupProxy.DisplayFiltersProxies)
                {
                    // A null result from CheckCases means the filter contributes nothing.
                    var checkCases = handAnalyzer.CheckCases(filterCheckProxy);

                    if (checkCases != null)
                    {
                        // Each name returned is keyed with the filter's base id, so if filters 7
                        // and 9 both return "Bob" the map holds "Bob" with [7, 9].
                        checkCases.ForEach(x => playersHitedFilters.AddOrAddToList(x, filterCheckProxy.BaseFilter.Id));
                    }
                }
            }

            #endregion

            return new HudData
            {
                Hand = hand,
                PlayersInTableStatsMode = playersInTableStatsMode,
                HandSource = handSource,
                HudProfile = hudProfile,
                GameTypeOption = hand.GameTypeOption,
                TableHwnd = hand.TableHwnd,
                TableName = hand.TableName,
                ReplayerViewModel = replayerHandViewModel,
                PlayerDynamicDisplayDatas = hand.Players.Select(x => PlayerDynamicDisplayDataHelper.GetData(hand, x, playersHitedFilters.GetValue(x.Nickname))).ToList(),
                PlayerOnPrefferedSeat = playerOnPrefferedSeat ?? hand.HeroPlayer ?? hand.HeroPlayerSitOuted,
                HudPopupProxy = popupProxy,
                MainPopupProfile = ProfileForGametypeProvider.GetPopupProfile(hand.GameType),
                PlayersHitedFilters = playersHitedFilters,
                DynamicMessage = hand.DynamicMessage
            };
        }
    }
}
