using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// General HUD settings: gaps of the HUD area and between stats, hiding on fold, locking,
    /// scaling, popups and when the HUD updates. Members whose default is not zero are written
    /// even when zero (IsRequired), so a zero saved reads back as zero.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigHudGeneralViewModel))]
    public class ConfigHudGeneral : SingleFileObject<ConfigHudGeneral>
    {
        [ProtoMember(1, IsRequired = true)]
        public double HudAreaGapX = Hud.HudScaleHelper.DesignGap.Width;
        [ProtoMember(2, IsRequired = true)]
        public double HudAreaGapY = Hud.HudScaleHelper.DesignGap.Height;
        [ProtoMember(3)]
        public bool HideHudIfFolded;
        [ProtoMember(4)]
        public bool IsHudLocked;
        [ProtoMember(5)]
        public bool CustomGapBetweenStats;
        [ProtoMember(6)]
        public double GapBetweenStatsX;
        [ProtoMember(7)]
        public double GapBetweenStatsY;
        [ProtoMember(8)]
        public bool HideHudIfHeroFolded;
        [ProtoMember(9, IsRequired = true)]
        public bool EnableHudScaling = true;
        [ProtoMember(10)]
        public bool EnableHudBasedOnConvertedHh;
        [ProtoMember(11)]
        public bool UpdateHudOnlyOnHerosAction;
        [ProtoMember(12)]
        public double MinHudScaleRatio;
        [ProtoMember(13)]
        public bool ShowLastShowdown;
        [ProtoMember(14)]
        public bool DisablePopups;

        private static ConfigHudGeneral _instance;

        public static ConfigHudGeneral I
        {
            get { return _instance ?? (_instance = new ConfigHudGeneral().Load()); }
        }
    }
}
