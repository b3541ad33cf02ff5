using System;
using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// Preflop chart settings: where the alternative range shows, the raise and call colour ranges,
    /// the action-profit range groups, backgrounds of suited and offsuit cells, which hands are left
    /// out, and the size last chosen for a new chart.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigPreflopDiagramViewModel))]
    public class ConfigPreflopDiagram : SingleFileObject<ConfigPreflopDiagram>
    {
        [ProtoMember(1)]
        public bool DisplayAlternativeRangeInHUD;
        [ProtoMember(2)]
        public bool DisplayAlternativeRangeInPopups;
        [ProtoMember(3)]
        public bool DisplayAlternativeRangeInStatInfo;
        [ProtoMember(4)]
        public bool SeparateAlternativeRangeInStatInfo;
        [ProtoMember(5)]
        public List<ColorRange> RaiseColorRanges = new List<ColorRange>();
        [ProtoMember(6)]
        public List<ColorRange> CallColorRanges = new List<ColorRange>();
        [ProtoMember(7)]
        public List<PreflopRangeGroup> ActionProfitRanges = new List<PreflopRangeGroup>();
        [ProtoMember(8)]
        public bool ExcludeIfFacedRaiseOrBetInHudPopups;
        [ProtoMember(9)]
        public bool ExcludeIfFacedRaiseOrBetInRangeResearch;
        [ProtoMember(10)]
        public string SuitBackground;
        [ProtoMember(11)]
        public string OffsuitBackground;
        [ProtoMember(12)]
        public int LastCreatedDiagramSizeId;
        /// <summary> The last choices of the export of a preflop range (ExportPreflopRangeDialogView). </summary>
        [ProtoMember(13)]
        public DataView.Services.ExportPreflopRangeDialogState ExportPreflopRangeDialogState = new DataView.Services.ExportPreflopRangeDialogState();

        private static ConfigPreflopDiagram _instance;

        public static ConfigPreflopDiagram I
        {
            get { return _instance ?? (_instance = new ConfigPreflopDiagram().Load()); }
        }

        /// <summary> The action-profit range groups of the loaded settings, in their order. </summary>
        public static List<PreflopRangeGroup> PreflopRangeGroups
        {
            get { return I.ActionProfitRanges; }
        }
    }
}
