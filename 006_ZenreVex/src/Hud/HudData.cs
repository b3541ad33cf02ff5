using System;
using System.Collections.Generic;
using Common;
using Gurock.SmartInspect;
using ZenreVex.DataModel;
using ZenreVex.Hud.Entities;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer;

namespace ZenreVex.Hud
{
    /// <summary>
    /// What a table's HUD is built from for one state of a hand: the hand, where it came from, the
    /// profiles, and each player's dynamic display data (null at hand start).
    /// </summary>
    public class HudData
    {
        public Hand Hand;
        public HandSources HandSource;
        public IntPtr TableHwnd;
        public string TableName;
        public GameTypeOption GameTypeOption;
        public bool IsInitialHandState;
        public bool IsEditorsPreview;
        public HudProfile HudProfile;
        public HudProfileProxy HudPopupProxy;
        public PopupProfile MainPopupProfile;
        public ReplayerViewModel ReplayerViewModel;
        public PlayerInHand PlayerOnPrefferedSeat;
        public List<PlayerDynamicDisplayData> PlayerDynamicDisplayDatas;
        public Dictionary<string, List<int>> PlayersHitedFilters;
        public List<string> PlayersInTableStatsMode;
        public DynamicMessagesSequence DynamicMessage;
        public ShowdownHudInfo ShowdownHudInfo;
        public TableHudManager TableHudManager;

        public GameType GameType => Hand.GameType;

        public bool IsInTableStatsMode(string nickname)
        {
            return PlayersInTableStatsMode != null && PlayersInTableStatsMode.Contains(nickname);
        }

        /// <summary>
        /// Writes each player's display data to the session, one group per player.
        /// </summary>
        public void LogPlayerDynamicDisplayDatas(SessionAdvanced session)
        {
            if (PlayerDynamicDisplayDatas == null || !session.IsOn())
                return;

            var context = new InspectorViewerContext();
            foreach (var data in PlayerDynamicDisplayDatas)
                data.Log(context);

            session.LogCustomContext("PlayerDynamicDisplayDatas", LogEntryType.Text, context);
        }
    }
}
