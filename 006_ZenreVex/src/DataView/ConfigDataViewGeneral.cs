using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
	/// <summary>
	/// How stat values, their opportunities and badges look in HUDs and popups.
	/// </summary>
	[Serializable]
	[ProtoContract]
	[ConfigAttribute]
	[ViewModel(typeof(ConfigDataViewGeneralViewModel))]
	public class ConfigDataViewGeneral : SingleFileObject<ConfigDataViewGeneral>
	{
		private static ConfigDataViewGeneral instance;

		public static ConfigDataViewGeneral I => instance ?? (instance = new ConfigDataViewGeneral().Load());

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
		public bool IsOpportunitiesInScopes;

		[ProtoMember(8)]
		public int MaxOppsToEnableStatOpacity;

		[ProtoMember(9)]
		public double BadgesSize;
	}
}
