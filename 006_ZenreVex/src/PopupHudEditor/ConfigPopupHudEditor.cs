using System;
using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// What the popup and HUD editor remembers: panel widths and collapsed states, the profiles and
    /// hand history last used, recently chosen table sizes and backgrounds.
    /// </summary>
    [Serializable, ProtoContract]
    public partial class ConfigPopupHudEditor : global::Common.SingleFileObject<ConfigPopupHudEditor>
    {
        [ProtoMember(1)]
        public double FiltersTreeWidth;

        [ProtoMember(2)]
        public double PropertiesPanelWidth;

        [ProtoMember(3)]
        public bool IsFiltersPanelCollapsed;

        [ProtoMember(4)]
        public bool IsPropertiesPanelCollapsed;

        [ProtoMember(5)]
        public int LastSelectedHudProfileId;

        [ProtoMember(6)]
        public int LastSelectedPopupProfileId;

        [ProtoMember(7)]
        public string PreviewedHandHistory;

        /// <summary> How many recently added table sizes are kept. </summary>
        [ProtoMember(8)]
        public int? MaxTableSize = 3;

        [ProtoMember(9)]
        public List<TableSize> LastAddedTableSizes = new List<TableSize>();

        [ProtoMember(10)]
        public List<string> LastSelectedBackgrounds = new List<string>();

        // ProtoMember 11 is LastPostflopDiagramInfo, in ConfigPopupHudEditor.PostflopDiagram.cs.

        private static ConfigPopupHudEditor _instance;

        public static ConfigPopupHudEditor I
        {
            get { return _instance ?? (_instance = new ConfigPopupHudEditor().Load()); }
        }
    }
}
