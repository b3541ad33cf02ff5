using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
	/// <summary>
	/// When the notes icon counts a hand as one to check: only hands with a showdown, or also those
	/// where the player put money in voluntarily; and only pots of at least MinPotSizeToShowInBB big
	/// blinds (UncheckedHandsService, the last hands dialog).
	/// </summary>
	[Serializable]
	[ProtoContract]
	public class ConfigNotesIcon : SingleFileObject<ConfigNotesIcon>
	{
		static ConfigNotesIcon _i;

		public static ConfigNotesIcon I => _i ?? (_i = new ConfigNotesIcon().Load());

		[ProtoMember(1, IsRequired = true)]
		public bool ToShowOnlyWithShowdown;

		[ProtoMember(2, IsRequired = true)]
		public double MinPotSizeToShowInBB;
	}
}
