/*
 * Keeps the HUD drawn over one table window in step with the hands that reach it. HandleDynamicMsg
 * turns live messages into hands through a HandFromMessageManager kept for each side software.
 * HandleDynamicHand then filters those hands and builds HudData through HudDataHelper, while
 * auto-imported hands arrive through OnHandAutoImported. The first accepted hand creates the view
 * in CreateHud, a new game number rebuilds the view logic in UpdateHudForNewHand, and later
 * actions in the same game go to UpdateHudForHand. Hand handling, table-stats switching and
 * Dispose share CurrentHudData, the nickname list and the progress counters under _lockObject, and
 * view work runs on the dispatcher while the caller waits.
 */
namespace ZenreVex.Hud
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using Common;
    using Config;
    using Entities;
    using global::Common;
    using Hud.Entities;
    using CalsaLia;
    using ZenreVex.Database;
    using ZenreVex.Model;

    public class TableHudManager : ISwitchProfileDialogObserver, IDisposable
    {
        private IntPtr _tableHwnd;

        public IntPtr TableHwnd
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _tableHwnd; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _tableHwnd = value; }
        }

        public ZenreVex.Poker.Rooms Room { get; set; }
        public FrameworkElement HudView;
        public Grid RootGrid;

        /// <summary>
        /// Passed to every parsed hand's Process call in HandleDynamicMsg.
        /// </summary>
        private readonly IRegHelper _regHelper;
        /// <summary>
        /// Tracks the dynamic hands of the current game, and is fed before the hero-action filter
        /// so its state stays current even when the HUD is not redrawn.
        /// </summary>
        private readonly TableDynamicHandsFlow _tableDynamicHandFlow;
        /// <summary>
        /// Holds player data keyed by this table's window handle; every hand that passes the
        /// ordering check prunes it by the nicknames seated in that hand.
        /// </summary>
        private readonly TablesPsdCache _tablesPsdCache;

        private bool _isDisposed;

        /// <summary>
        /// Replaced on each new game number and on each profile switch; updated in place for
        /// actions within the same game.
        /// </summary>
        private HudViewLogical _hudViewLogical;
        private TableHudViewManager _tableHudViewManager;

        /// <summary>
        /// Serializes HandleDynamicHand, OnHandAutoImported, HandleTableStatsModeSwitch and
        /// Dispose, so _disposed and the progress counters are read and written by one of them at a
        /// time.
        /// </summary>
        private readonly object _lockObject = new object();

        /// <summary>
        /// Once set by Dispose, HandleDynamicMsg, HandleDynamicHand and OnHandAutoImported return
        /// without touching the view.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// IndexOnTable of the last non-live message accepted; live hands reset it to 0 so the next
        /// non-live message is never judged older.
        /// </summary>
        private int _lastProcessedMessageIndex;
        /// <summary>
        /// Game number last sent to the view from a dynamic hand; a different number means a new
        /// game, and the same number means another action in it.
        /// </summary>
        private long _lastProcessedHandGameNumber;

        public HudData CurrentHudData
        { [MethodImpl(MethodImplOptions.NoInlining)]
            get; [MethodImpl(MethodImplOptions.NoInlining)]
            private set;  }

        /// <summary>
        /// When true, GetTableClientArea applies the replayer window adjustments and
        /// OnHandAutoImported keeps the log session's name unchanged.
        /// </summary>
        public bool IsReplayer;
        public bool IsHudCreated;

        /// <summary>
        /// Nicknames whose HUD is switched to table-stats mode; each HudData receives its own copy
        /// through ToList, so later switches do not alter data already built.
        /// </summary>
        private List<string> _playersInTableStatsMode = new List<string>();
        /// <summary>
        /// One provider per side software, created on first use by GetHandFromMessageProvider and
        /// reused afterwards, so any parsing state it holds lasts across messages.
        /// </summary>
        private readonly Dictionary<SideSoftware, HandFromMessageManager> _handFromMessagesProviders;

        public global::Common.SessionAdvanced Log;
        /// <summary>
        /// Game number of the last auto-imported hand pushed to the HUD, set whatever the table's
        /// anonymity; auto-imported hands with a smaller number are ignored.
        /// </summary>
        private long? _lastAnonymizedTableHudUpdateOnHand;

        /// <summary>
        /// One manager per table window; its log session is named after the window until a hand
        /// gives the table's name.
        /// </summary>
        public TableHudManager(IntPtr tableHwnd, ZenreVex.Poker.Rooms room, bool isHudsEditor)
        {
            TableHwnd = tableHwnd;
            Room = room;
            // The session is keyed by the window handle's text, and CreateHud and
            // OnHandAutoImported later rename it to the table name.
            Log = LogSessions.GetSession(tableHwnd.ToString());
            _regHelper = Workflow.Get<IRegHelper>();
            _tablesPsdCache = Workflow.Get<TablesPsdCache>();
            _tableDynamicHandFlow = new TableDynamicHandsFlow();
            _handFromMessagesProviders = new Dictionary<SideSoftware, HandFromMessageManager>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleDynamicMsg(DynamicMessagesSequence msg)
        {
			if (DebugHotkeyTestZone.DisableDynamicHuds)
				return;

            if (_disposed)
                return;

                // This method takes no lock itself; ordering and disposal are checked again inside
                // HandleDynamicHand.
                Log.EnterMethod($"TableHudManager.HandleDynamicMsg {msg.IndexString}");
                    var stopwatch = Stopwatch.StartNew();

            ZenreVex.ParseAndProcess.Hand hand = null;

            try
                {
                    // If GetHand succeeds but Process throws, hand stays non-null and is still
                    // passed to HandleDynamicHand after the exception is logged.
                    hand = GetHandFromMessageProvider(msg.SideSoftware).GetHand(msg);
                    
					hand.Process(_regHelper);
                }
                catch (Exception e)
                {
                    Log.LogException("Exception in THM.HandleDynamicMsg", e);
                }
            
            if (hand != null)
                HandleDynamicHand(hand);
            else
                Log.LogError("hand in null in THM.HandleDynamicMsg");

            stopwatch.Stop();
            Log.LeaveMethod($"TableHudManager.HandleDynamicMsg {msg.IndexString} {stopwatch.ElapsedMilliseconds}ms");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleDynamicHand(ZenreVex.ParseAndProcess.Hand hand)
        {
			if (DebugHotkeyTestZone.DisableDynamicHuds)
				return;

            try
            {
                lock (_lockObject)
                {
                    Log.LogMessage($"Enter THM.HandleDynamicHand.lock for #{hand.DynamicMessage?.IndexOverall}");

                    if (_disposed)
                        return;

					// Non-live hands must carry their message because its IndexOnTable drives the
					// ordering check below.
					if (hand.IsLive == false && hand.DynamicMessage == null)
                        throw new ArgumentException("hand.DynamicMessage is null");
                   
                    // Only a strictly smaller index is dropped. For example, with 5 stored, index
                    // 3 is skipped while 5 and 6 are processed.
                    if (hand.IsLive == false && hand.DynamicMessage.IndexOnTable < _lastProcessedMessageIndex)
                    {
                        Log.LogWarning($"Skipping messagesSequence because older sequence has been already processed\r\nmsg.IndexOnTable={hand.DynamicMessage.IndexOnTable}\r\n_lastProcessedMessageIndex={_lastProcessedMessageIndex}\r\n{hand.DynamicMessage}");
                        return;
                    }

                    _lastProcessedMessageIndex = hand.IsLive == false ? 
                        hand.DynamicMessage?.IndexOnTable ?? 0 
                        : 0;

                    // For anonymous tables, players who have left are removed from the cache;
                    // otherwise they are only checked. Both calls receive the current nicknames.
                    if (hand.IsAnonimousTable)
					{
						_tablesPsdCache.RemoveLeavedPlayers(TableHwnd, 
                            hand.Players.ToList(x => x.Nickname));
					}
					else
					{
						_tablesPsdCache.CheckLeavedPlayers(TableHwnd, 
                            hand.Players.ToList(x => x.Nickname));
					}
                    

					// On Zoom tables, once the configured hero has folded, no further update is
					// made for that hand.
					if (hand.IsZoom && hand.HeroPlayerByConfig != null && hand.HeroPlayerByConfig.IsFolded == true)
						return;

                    // Reads the flow state left by earlier hands, before this hand is recorded, so
                    // all later messages of a game in which the hero already folded are ignored.
                    if (_tableDynamicHandFlow.СurrentGamenumber == hand.GameNumber && _tableDynamicHandFlow.IsHerosFoldHappened)
                        return;

					_tableDynamicHandFlow.OnDynamicHandReceived(hand);
					// With this option on, the HUD is redrawn only when the hero acts next: as
					// first to act in the initial state, or as NextPlayerToAct of the last action
					// afterwards.
					if (ConfigHudGeneral.I.UpdateHudOnlyOnHerosAction) {
						if (hand.IsInInitialState) {
							if (hand.FirstPlayerToAct != hand.HeroPlayerByConfig)
								return;
						}
						else if (hand.LastAction?.NextPlayerToAct != hand.HeroPlayerByConfig) {
							return;
						}
					}

					if (hand.HeroPlayerSitOuted != null)
                        return;

                        // A new game number creates the HUD or rebuilds it for the new hand, and
                        // the hand-start builder is used when the hand is still in its initial
                        // state or is live but unverified.
                        if (hand.GameNumber != _lastProcessedHandGameNumber)
                        {
                            var handData = hand.IsInInitialState || hand.IsLiveUnverified ?
                                HudDataHelper.GetHudDataOnHandStart(hand,
                                    HandSources.Dynamic, hand.HeroPlayer, Log, _playersInTableStatsMode.ToList()) :

                                HudDataHelper.GetHudDataOnActionInHand(hand,
                                    HandSources.Dynamic, hand.HeroPlayer, Log, _playersInTableStatsMode.ToList());

                            handData.TableHudManager = this;

                            if (!IsHudCreated)
                                CreateHud(handData);
                            else
                                UpdateHudForNewHand(handData);

                            // Stored only after the view call returns; if CreateHud fails,
                            // IsHudCreated stays false and the next new game tries to create the
                            // HUD again.
                            _lastProcessedHandGameNumber = hand.GameNumber;
                        }
                        else
                        {
                            // Unverified live actions within a known game are dropped; only the
                            // new-game branch above accepts them.
                            if(hand.IsLiveUnverified)
                                return;

                            var handData = HudDataHelper.GetHudDataOnActionInHand(hand,
                                HandSources.Dynamic, hand.HeroPlayer, Log, _playersInTableStatsMode.ToList());

                            // A null result leaves the view and the stored game number unchanged.
                            if (handData != null)
                            {
                                handData.TableHudManager = this;
                                UpdateHudForHand(handData);
                                _lastProcessedHandGameNumber = hand.GameNumber;
                            }
                        }
                }
            }
            catch (Exception e)
            {
                Log.LogException("in TableHudManager.HandleDynamicHand", e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnHandAutoImported(ZenreVex.ParseAndProcess.Hand hand)
        {
            Log.EnterMethod("TableHudManager.OnHandAutoImported");

            lock (_lockObject)
            {
                // Renames the log session to the table name once a hand supplies one; replayer
                // managers keep their own name.
                if (IsReplayer == false && !string.IsNullOrWhiteSpace(hand.TableName) &&
                    Log.Name != hand.TableName)
                {
                    Log.Name = hand.TableName;
                }

                if (_lastAnonymizedTableHudUpdateOnHand.HasValue)
                {
                    var curHand = hand.GameNumber;
                    var lastUpdatedHand = _lastAnonymizedTableHudUpdateOnHand.Value;
                    // Equal game numbers pass, so re-importing the same hand redraws it. For
                    // example, with 102 stored, hand 101 is skipped and hand 102 or 103 is shown.
                    if (lastUpdatedHand > curHand)
                    {
                        Log.LogMessage(
                            $"Skipping updating hud for auto imported hand #{hand.GameNumber} because " +
                            $"HUD at this table has been updated for hand with bigger gamenumber #{_lastAnonymizedTableHudUpdateOnHand}");

                        Log.LeaveMethod($"TableHudManager.OnHandAutoImported");
                        return;
                    }
                }

                Log.LogMessage($"Entered lock in OnHandAutoImported hand#{hand.GameNumber}");

                if (_disposed)
                {
                    Log.LeaveMethod("TableHudManager.OnHandAutoImported");
                    return;
                }

                HudData hudData = null;

                // Auto-imported hands always use the hand-start builder, since they are complete
                // hands rather than states within a hand.
                hudData = HudDataHelper.GetHudDataOnHandStart(hand, HandSources.AutoImport, hand.HeroPlayer, Log, _playersInTableStatsMode.ToList());

                if (hudData == null)
                {
                    Log.LeaveMethod("TableHudManager.OnHandAutoImported");
                    return;
                }
                hudData.TableHudManager = this;

                if (hudData.Hand.IsAnonimousTable)
                    _tablesPsdCache.RemoveLeavedPlayers(TableHwnd,
                        hand.Players.ToList(x => x.Nickname));
				else
                    _tablesPsdCache.CheckLeavedPlayers(TableHwnd,
                        hand.Players.ToList(x => x.Nickname));

                if (!IsHudCreated)
                    CreateHud(hudData);
                else
                {
                    UpdateHudForNewHand(hudData);
                }

                // Recorded after the view call, so it also advances when CreateHud has returned
                // without building the view.
                _lastAnonymizedTableHudUpdateOnHand = hand.GameNumber;
            }
            Log.LeaveMethod("TableHudManager.OnHandAutoImported");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleNewShowdownInfo(ShowdownHudInfo info)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            Log.EnterMethod("TableHudManager.HandleNewShowdownInfo");


            // Showdown data that arrives before any HUD view logic exists is dropped.
            if (_hudViewLogical == null)
            {
                Log.LeaveMethod("TableHudManager.HandleNewShowdownInfo");
                return;
            }
            _hudViewLogical.HandleShowdownHudInfoChanged(info);

            // Stored on CurrentHudData so that UpdateHudForNewHand can carry it into the next
            // HudData while the same game is shown.
            CurrentHudData.ShowdownHudInfo = info;
            // A full view update runs only when the view logic reports that the showdown data
            // changed what must be drawn.
            if (_hudViewLogical.RequiresUpdate)
                UpdateHudForHand(CurrentHudData);

            Log.LeaveMethod("TableHudManager.HandleNewShowdownInfo");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleTableStatsModeSwitch(string nickname, bool isTableStatsModeActivated)
        {
            lock (_lockObject)
            {
                if (!isTableStatsModeActivated)
                    _playersInTableStatsMode.RemoveIfExists(nickname);
                else
                {
                    _playersInTableStatsMode.AddIfNotContains(nickname);
                }

                // A fresh copy is stored so the view sees the new mode set at once, without
                // waiting for the next hand.
                CurrentHudData.PlayersInTableStatsMode = _playersInTableStatsMode.ToList();
                _hudViewLogical?.HandleTableStatsModeSwitch(nickname, isTableStatsModeActivated);

                // The render predicate is passed as a delegate and evaluated by the view manager
                // with the current hand-flow state.
                _tableHudViewManager.OnHandUpdate(() => IsUpdateRenderWithMouseOverCondition(CurrentHudData));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateHud(HudData hudData)
        {
            // Log lines from here on go under the table name rather than the window handle.
            if (hudData.Hand.TableName != null && hudData.Hand.TableName != Log.Name)
                Log.Name = hudData.Hand.TableName;
            Log.EnterMethod($"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
            Log.IncCounter("CreateHud calls");
            try
            {
                // Stake limits are skipped for the PokerMaster room, for replayer hands and while
                // the trial reports active.
                if (hudData.Hand.Room != ZenreVex.Poker.Rooms.PokerMaster &&
                    (LicenseProvider.TrialInfoAnswer == null || LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive == false) &&
                    hudData.HandSource != HandSources.Replayer)
                {
                    var hand = hudData.Hand;
                    var subInfo = LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor);

                    // An active, unexpired subscription supplies its own limits for tourney
                    // buy-ins and limit and no-limit big blinds; otherwise the fixed limits below
                    // apply.
                    if (subInfo != null && subInfo.IsActive && subInfo.DateEnds > DateTime.Now)
                    {
                        // Each amount is multiplied by 100 before comparison; a hand over its
                        // limit gets no HUD, and IsHudCreated stays false.
                        if (hand.IsTourney && hand.TournamentInfo.BuyIn * 100.0 > subInfo.MaxBuyinInCents
                            || !hand.IsTourney && hand.IsLimit && hand.BBAmount * 100.0 > subInfo.LimCashMaxBb
                            || !hand.IsTourney && !hand.IsLimit && hand.BBAmount * 100.0 > subInfo.NlCashMaxBb)
                        {
                            Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(hand.HHString) ? hand.TableTitle : hand.HH.GetStrokes().FirstOrDefault()));
                            _isDisposed = true;
                            Log.LeaveMethod($"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
                            return;
                        }
                    }
                    else if (hand.IsTourney && hand.TournamentInfo.BuyIn * 100.0 > 1300.0
                         || !hand.IsTourney && hand.IsLimit && hand.BBAmount * 100.0 > 200.0
                         || !hand.IsTourney && !hand.IsLimit && hand.BBAmount * 100.0 > 25.0)
                    {
                        Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(hand.HHString) ? hand.TableTitle : hand.HHString));
                        _isDisposed = true;
                        Log.LeaveMethod($"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
                        return;
                    }
                }

                // When no window area can be read, the method returns with IsHudCreated unchanged,
                // so creation is tried again on a later hand.
                var bounds = CalculateTableClientArea(hudData);
                if (bounds == null)
                    return;

                var area = HudScaleHelper.GetHudTableArea(bounds.Value);
                _hudViewLogical = new HudViewLogical(hudData, area, this);

                _tableHudViewManager = new TableHudViewManager();

                // Set before the dispatched call so the view code and later updates can read it,
                // even if Create then fails.
                CurrentHudData = hudData;
                var created = false;
                // Wait blocks the calling thread until the UI thread has run Create.
                DispatcherHelper.Invoke(
                    () =>
					{
						try {
							_tableHudViewManager.Create(_hudViewLogical, hudData, Log);
							created = true;
						}
						catch (Exception e) {
							Log.LogExceptionUnique("Failed to create HDD in  _tableHudViewManager.Create", e, null, Gurock.SmartInspect.Level.Warning);
							IsHudCreated = false;
						}
					},
                    DispatcherPriority.Normal).Wait();

                // Runs after the dispatched call and sets IsHudCreated only when Create succeeded,
                // so a failed creation is tried again on the next hand.
                IsHudCreated = created;
            }
            finally
            {
                Log.LeaveMethod($"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateHudForNewHand(HudData hudData)
        {
            Log.IncCounter("UpdateHudForNewHand calls");

            if (!IsHudCreated)
                return;

            // If the window area can't be read, the new hand is not shown and CurrentHudData still
            // holds the previous hand.
            var bounds = CalculateTableClientArea(hudData);

            if (bounds != null)
            {
                var area = HudScaleHelper.GetHudTableArea(bounds.Value);

                // Keeps showdown data only when it belongs to the dynamic hand shown until now, so
                // showdown data for the same game carries over while another game's does not.
                if (CurrentHudData.ShowdownHudInfo != null && CurrentHudData.Hand.GameNumber == CurrentHudData.ShowdownHudInfo.Hand.GameNumber &&
                    CurrentHudData.Hand.IsDynamic)
                {
                    hudData.ShowdownHudInfo = CurrentHudData.ShowdownHudInfo;
                }

                CurrentHudData = hudData;
                // Every new hand gets fresh view logic built for the current window area, and the
                // view manager receives it on the UI thread.
                _hudViewLogical = new HudViewLogical(hudData, area, this);
                DispatcherHelper.Invoke(
                    () => _tableHudViewManager.OnNewHandReceived(_hudViewLogical, hudData, () => IsUpdateRenderWithMouseOverCondition(hudData)),
                    DispatcherPriority.Normal).Wait();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateHudForHand(HudData hudData)
        {
            Log.IncCounter("UpdateHudForHand calls");

            if (!IsHudCreated)
                return;

            // Updates the existing view logic in place without reading the window bounds again,
            // which assumes CreateHud or UpdateHudForNewHand has already set it.
            _hudViewLogical.Update(hudData);

            CurrentHudData = hudData;
            DispatcherHelper.Invoke(
                () => _tableHudViewManager.OnHandUpdate(() => IsUpdateRenderWithMouseOverCondition(hudData)),
                DispatcherPriority.Normal).Wait();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsUpdateRenderWithMouseOverCondition(HudData hudData)
        {
            // When the HUD follows only hero actions, rendering while the mouse is over it is
            // never requested.
            if (ConfigHudGeneral.I.UpdateHudOnlyOnHerosAction)
                return false;

            // True only when the flow's last dynamic hand has a different game number from this
            // HudData's hand, the hand is dynamic, the hero's fold is not the last action and the
            // source is not the replayer.
            var requiresRenderWhileMouseOver = _tableDynamicHandFlow.GetLastHand()?.GameNumber != hudData.Hand.GameNumber &&
                hudData.Hand.IsDynamic &&
					!hudData.Hand.IsLastActionHerosFold() &&
						hudData.HandSource != HandSources.Replayer;
			return requiresRenderWhileMouseOver;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandFromMessageManager GetHandFromMessageProvider(SideSoftware sideSoftware)
        {
            HandFromMessageManager pl;
            // Locks the dictionary itself, so provider lookup does not wait on _lockObject held by
            // hand processing.
            lock (_handFromMessagesProviders)
            {
                if (!_handFromMessagesProviders.ContainsKey(sideSoftware))
                {
                    // Every room-specific helper comes from the Room fixed in the constructor, so
                    // all providers of one table share the same room.
                    var handFromMessageManager = new HandFromMessageManager(Room,
                        sideSoftware, HeronameProviderFactory.GetHeronameProvider(Room), TableTitleDataHelperFactory.GeTableTitleDataHelper(Room), VerifyTableTitleFactory.GetVerifyTableTitle(Room));
                    _handFromMessagesProviders.Add(sideSoftware, handFromMessageManager);

                    return handFromMessageManager;
                }

                pl = _handFromMessagesProviders[sideSoftware];
            }

            return pl;
        }

        /// <summary>
        /// Returns rect in pixels
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Rect? CalculateTableClientArea(HudData hudData)
        {
			// Returning null here stops CreateHud and UpdateHudForNewHand from drawing while this
			// test flag is set.
			if (DebugHotkeyTestZone.AddPrescaledRectForHudBoundsCalulation)
				return null;

            Rect? screenRect = WinApiHelper.GetClientArea(hudData.TableHwnd);

            if (screenRect == null)
            {
                LogSessions.GetSession(hudData.Hand.TableName ?? "UnknownTableName")
                    .LogWarning("Can't show hud for table because WinApiHelper.GetWindowArea returned null in TableHudController.CreateHud");
                return null;
            }

            // The replayer window drops its shadow margin, moves its top edge by 30, and then, if
            // a replayer hand is loaded, takes that hand's size while keeping the new left and
            // top.
            if (hudData.HandSource == HandSources.Replayer)
            {
                screenRect = screenRect.Value
                    .SubsctractMargin(MaterialDalronexDesign.MaterialWindow.ShadowMarginShift)
                    .ExtentTop(-30);
                
                if(hudData.ReplayerViewModel?.CurrentHand != null)
                    screenRect = new Rect(screenRect.Value.Left, screenRect.Value.Top, 
                        hudData.ReplayerViewModel.CurrentHand.ReplayerSize.Width,
                        hudData.ReplayerViewModel.CurrentHand.ReplayerSize.Height);
            }

            return screenRect;
        }

        /// <summary>
        /// Same bounds as CalculateTableClientArea, but driven by this manager's TableHwnd,
        /// IsReplayer and CurrentHudData rather than by a given HudData.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rect? GetTableClientArea()
        {
	        if (DebugHotkeyTestZone.AddPrescaledRectForHudBoundsCalulation)
		        return null;

			Rect? screenRect = WinApiHelper.GetClientArea(TableHwnd);

            if (screenRect == null)
            {
                return null;
            }

            if (IsReplayer)
            {
                // Replayer windows shorter than 30 return null before the 30-unit top adjustment
                // below is applied.
                if (screenRect.Value.Height < 30)
                    return null;

                screenRect = screenRect.Value
                    .SubsctractMargin(MaterialDalronexDesign.MaterialWindow.ShadowMarginShift)
                    .ExtentTop(-30);

                if (CurrentHudData?.ReplayerViewModel?.CurrentHand != null)
                    screenRect = new Rect(screenRect.Value.Left, screenRect.Value.Top,
                        CurrentHudData.ReplayerViewModel.CurrentHand.ReplayerSize.Width,
                        CurrentHudData.ReplayerViewModel.CurrentHand.ReplayerSize.Height);
            }

			return screenRect;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rect? GetTablePrescaleClientArea()
        {
            var rect = GetTableClientArea();
            if (!rect.HasValue)
                return null;

            // Passes the raw client area through HudScaleHelper and returns only the prescaled
            // rectangle it computes.
            return HudScaleHelper.GetHudTableArea(rect.Value).PrescaledClientArea;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnProfileSwitched(GameTypeOption gameType, int profileId)
        {
            // Changes the profile on the passed option object itself, then saves the game-type
            // config before the HUD is rebuilt with that profile.
            gameType.HudProfileId = profileId;
            ConfigGameTypes.I.RequiresProfilesDialog = true;
            ConfigGameTypes.I.Save();
            UpdateHudAfterProfileSwitch(gameType, profileId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnGameTypeSwitched(GameTypeOption gameType, int profileId)
        {
            // Adds the game type at the front of the list only if no equal entry exists, so
            // repeated switches do not create duplicates.
            if (!ConfigGameTypes.I.PreviousGameTypesInHud.Any(x => x.Equals(gameType)))
            {
                ConfigGameTypes.I.PreviousGameTypesInHud.InsertAndRefresh(0, gameType);
            }
            ConfigGameTypes.I.Save();

            UpdateHudAfterProfileSwitch(gameType, profileId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateHudAfterProfileSwitch(GameTypeOption gameTypeOption, int newHudProfileId)
		{
			HudData newHudData = null;

			if (DebugHotkeyTestZone.DisableDynamicHuds)
				return;

            newHudData = null;
            // Rebuilds the data for the hand already shown, with its source, preferred-seat player
            // and replayer model, using the same hand-start or in-hand choice as before.
            if (CurrentHudData.IsInitialHandState)
                newHudData = HudDataHelper.GetHudDataOnHandStart(CurrentHudData.Hand, CurrentHudData.HandSource, CurrentHudData.PlayerOnPrefferedSeat, Log, _playersInTableStatsMode.ToList(), replayerHandViewModel: CurrentHudData.ReplayerViewModel);
            else
                newHudData = HudDataHelper.GetHudDataOnActionInHand(CurrentHudData.Hand, CurrentHudData.HandSource,
                    CurrentHudData.PlayerOnPrefferedSeat, Log, _playersInTableStatsMode.ToList(), replayerHandViewModel: CurrentHudData.ReplayerViewModel);

            if (newHudData != null)
            {
                newHudData.GameTypeOption = gameTypeOption;
                // The rebuilt data is then given the chosen game type, profile and popup proxy,
                // and UpdateHudForNewHand creates new view logic with them.
                newHudData.HudProfile = MultyEntityExtensions.GetEntity<HudProfile>(newHudProfileId);
                newHudData.HudPopupProxy = Workflow.Get<HudProfileProxyProvider>().GetProxy(newHudProfileId);
                newHudData.TableHudManager = this;

                UpdateHudForNewHand(newHudData);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            lock (_lockObject)
            {
                // A second Dispose call finds _disposed set and does nothing.
                if (_disposed == false)
                {
                    _disposed = true;

                    // Disposes the view manager through the dispatcher helper, and the call below
                    // waits for it only when a task is returned.
                    var disposableTask = Common.DispatcherHelper.InvokeIfNotSTA(() =>
                    {
                        _tableHudViewManager?.Dispose();
                    }, DispatcherPriority.Normal);

                    // The log session is removed before that wait, so logging from the disposal
                    // itself goes to a session already removed.
                    if (Log != null)
                        LogSessions.RemoveSession(Log);

                    if (disposableTask != null)
                        disposableTask.Wait();

                }
            }
        }
    }
}
