using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.RangeResearch;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Where and how statistics are shown: in a HUD on a table, in a popup (main, assigned or of
    /// one stat), in the replayer, in an editor preview or in a range research report, and what
    /// is restricted there. Whoever opens the view fills it; a popup opened from it gets a copy
    /// (Clone) with its own changes.
    /// </summary>
    public class StatisticsViewContext
    {
        public bool IsHud { get; set; }

        public bool IsHudOnHero { get; set; }

        public bool IsDynamicHudEnabled { get; set; }

        public bool IsInnerPopup { get; set; }

        public bool IsMainPopup { get; set; }

        public bool IsAssignedPopup { get; set; }

        public bool IsStatsPopup { get; set; }

        public bool IsEditorsPreview { get; set; }

        public bool IsOpenedFromPlayersList { get; set; }

        public bool IsReplayer { get; set; }

        public bool IsLive { get; set; }

        public bool IsAnonimousTable { get; set; }

        /// <summary>
        /// The HUD shows the statistics of this table's hands only (TablePsd) instead of the
        /// players' overall statistics.
        /// </summary>
        public bool IsTableStatsMode { get; set; }

        public bool IsHerosStatisticsMode { get; set; }

        public bool IsRestrictionsApplied { get; set; }

        public bool IsPreflopChartsRestricted { get; set; }

        public bool IsStatisticsProhibited { get; set; }

        public bool IsRangeResearchReport { get; set; }

        public bool IsRangeResearchSingleStatReport { get; set; }

        public byte HeroId { get; set; }

        public NicknameRoom HeroPlayer { get; set; }

        public NicknameRoom? Player { get; set; }

        public PlayerAliasKey? PlayerAliasKey { get; set; }

        /// <summary>
        /// Holds an alias key while table statistics mode shows the single player instead.
        /// </summary>
        public PlayerAliasKey? PlayerAliasKeyBuf { get; set; }

        public PopupProfile PopupProfile { get; set; }

        public HudProfile HudProfile { get; set; }

        public TableHudManager TableHudManager { get; set; }

        public PlayerStatisticsData TablePsd { get; set; }

        public List<NoteGroup> NoteGroups { get; set; }

        public RangeReport RangeReseachReport { get; set; }

        public Filter RangeResearchReportCustomFilter { get; set; }

        public StatisticsViewContext TableStatsMode(bool isTableStatsMode)
        {
            IsTableStatsMode = isTableStatsMode;
            return this;
        }

        public StatisticsViewContext WithPlayer(NicknameRoom player)
        {
            Player = player;
            return this;
        }

        /// <summary>
        /// The popups of the popup profile and of the HUD profile that are set.
        /// </summary>
        public IEnumerable<Popup> GetPopupsFromProfiles()
        {
            return new[] { PopupProfile?.Popup, HudProfile?.Popup }.Where(x => x != null);
        }

        public bool IsPackPurchased(string packId)
        {
            return LicenseProvider.IsPackPurchased(packId);
        }

        /// <summary>
        /// A copy with the changes applied; the original stays as it was.
        /// </summary>
        public StatisticsViewContext Clone(params Action<StatisticsViewContext>[] changes)
        {
            var clone = (StatisticsViewContext)MemberwiseClone();
            foreach (var change in changes)
                change(clone);
            return clone;
        }
    }
}
