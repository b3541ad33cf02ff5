#region

using System;
using System.Runtime.CompilerServices;
using System.Xml.Schema;
using Common;
using ZenreVex.Common;
using ProtoBuf;

#endregion

namespace ZenreVex.Config
{
    /// <summary>
    /// Stats-building settings; members marked IsRequired are written even when they hold default
    /// values.
    /// </summary>
    [Serializable]
    [ViewModel(typeof(ConfigStatsBuildingViewModel))]
    [AutoView]
    [ProtoContract]
    [Config]
    public class ConfigStatsBuilding : SingleFileObject<ConfigStatsBuilding>
    {
        private static ConfigStatsBuilding i;

        [ProtoMember(1, IsRequired = true)]
        public bool AutoHeroIsFishOr1RegLeft;

        /// <summary>
        /// The break is measured in minutes, as the Min suffix on the name indicates; a longer
        /// pause between two hands ends a session (SessionsHelper).
        /// </summary>
        [ProtoMember(2, IsRequired = true)]
        public int MaxBreakDuringSessionMin = 30;

        [ProtoMember(3)]
        public bool ExcludePlayMoneyHandsFromStats;

        /// <summary>
        /// Loaded on first access and cached afterwards; the property has no setter to replace the
        /// instance.
        /// </summary>
        public static ConfigStatsBuilding I => i ?? ( i = new ConfigStatsBuilding().Load() );
    }
}
