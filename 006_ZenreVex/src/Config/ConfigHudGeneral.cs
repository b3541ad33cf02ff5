using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// General HUD settings: gaps of the HUD area and between stats, hiding on fold, locking,
    /// scaling, popups and when the HUD updates.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigHudGeneralViewModel))]
    public class ConfigHudGeneral : SingleFileObject<ConfigHudGeneral>
    {
        [ProtoMember(1)]
        public double HudAreaGapX;
        [ProtoMember(2)]
        public double HudAreaGapY;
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
        [ProtoMember(9)]
        public bool EnableHudScaling;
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
