using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof (ConfigStatsPopupGeneralViewModel))]
    public class ConfigStatsPopupGeneral : SingleFileObject<ConfigStatsPopupGeneral>
    {
        /// <summary>
        /// The ProtoMember numbers identify fields in the saved data, so they must stay unchanged
        /// when fields are renamed or reordered.
        /// </summary>
        [ProtoMember(1)]
        public bool OpenAssignedPopupOnMouseClick;
        [ProtoMember(2)]
        public int StatsPopupOnHoverDelayInPopup;
        [ProtoMember(3)]
        public int StatsPopupOnHoverDelayInHud;
        [ProtoMember(4)]
        public bool HideDefaultPopupIfAssigned;
        
        private static ConfigStatsPopupGeneral _instance;

        public static ConfigStatsPopupGeneral I
        {
            get {
                return _instance ?? (_instance = new ConfigStatsPopupGeneral().Load());
                }
        }

        /// <summary>
        /// For example, HoverDelay(true) returns the HUD delay, and the first call loads the
        /// settings.
        /// </summary>
        public static int HoverDelay(bool isHud)
        {
            return isHud
                ? I.StatsPopupOnHoverDelayInHud
                : I.StatsPopupOnHoverDelayInPopup;
        }
    }
}
