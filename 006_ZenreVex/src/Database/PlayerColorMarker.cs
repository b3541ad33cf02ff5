using System;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
	/// <summary>
	/// The colour marker the user set on one player.
	/// </summary>
	[ProtoContract]
	[Serializable]
	public class PlayerColorMarker
	{
		[ProtoMember(1)]
		public NicknameRoom Player { get; set; }

		[ProtoMember(2)]
		public ColorMarker ColorMarker { get; set; }
	}

	/// <summary>
	/// The colour marker the user set on an alias group.
	/// </summary>
	[ProtoContract]
	[Serializable]
	public class AliasColorMarker
	{
		[ProtoMember(1)]
		public int AliasId { get; set; }

		[ProtoMember(2)]
		public ColorMarker ColorMarker { get; set; }
	}
}
