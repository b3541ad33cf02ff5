using System;
using Common;
using ProtoBuf;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Settings of the popups opened on stats: how their hands are grouped, whether the description
	/// is shown and which sections stay expanded.
	/// </summary>
	[Serializable]
	[ProtoContract]
	public class ConfigPopupsOnStats : SingleFileObject<ConfigPopupsOnStats>
	{
		private static ConfigPopupsOnStats instance;

		public static ConfigPopupsOnStats I => instance ?? (instance = new ConfigPopupsOnStats().Load());

		[ProtoMember(1)]
		public int MinHandsCountToGroup;

		[ProtoMember(2)]
		public int MaxHandsCountToGroup;

		[ProtoMember(3)]
		public int HandsPerGroup;

		[ProtoMember(4)]
		public bool IsDescriptionVisible;

		[ProtoMember(5)]
		public bool IsBetSizingsExpanded { get; set; }

		[ProtoMember(6)]
		public bool IsBoardsExpanded { get; set; }
	}
}
