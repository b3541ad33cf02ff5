using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// How stat values show: decimals, 99 in place of 100, the opportunities count (size, colour,
    /// brackets, up to which count), fading of small samples and the size of badges.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigDataViewGeneralViewModel))]
    public class ConfigDataViewGeneral : SingleFileObject<ConfigDataViewGeneral>
    {
        [ProtoMember(1)]
        public double MaxValueToDisplayOneDecimal;
        [ProtoMember(2)]
        public bool Display99InsteadOf100;
        [ProtoMember(3)]
        public double OppsFontSize;
        [ProtoMember(4)]
        public string OppsForegroundBrush;
        [ProtoMember(5)]
        public int MaxOppsToShowOpps;
        [ProtoMember(6)]
        public double StatOpacityInCaseOfSmallSample;
        [ProtoMember(7)]
        public int MaxOppsToEnableStatOpacity;
        [ProtoMember(8)]
        public bool IsOpportunitiesInScopes;
        [ProtoMember(9)]
        public double BadgesSize;

        private static ConfigDataViewGeneral _instance;

        public static ConfigDataViewGeneral I
        {
            get { return _instance ?? (_instance = new ConfigDataViewGeneral().Load()); }
        }
    }
}
