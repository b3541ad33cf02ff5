/*
 * Keeps the players-list view state, the cash and tournament filters, the expanded flag and the
 * cash-or-tournament choice, as a lazily loaded singleton stored through SingleFileObject.
 */
using Common;
using ZenreVex.Common;

namespace ZenreVex.Database
{
	[ProtoBuf.ProtoContract]
	public class ConfigPlayersList : SingleFileObject<ConfigPlayersList>
	{
		private static ConfigPlayersList instance;

		[ProtoBuf.ProtoMember(1)]
		public PlayersCashFilter PlayersCashFilter;

		[ProtoBuf.ProtoMember(2)]
		public PlayersTournametnsFilter PlayersTournamentsFilter;

		/// <summary>
		/// IsRequired makes protobuf-net write the flag even when it is false.
		/// </summary>
		[ProtoBuf.ProtoMember(3, IsRequired = true)]
		public bool IsExpanded;

		/// <summary>
		/// Null means no cash-or-tournament choice has been saved yet.
		/// </summary>
		[ProtoBuf.ProtoMember(4)]
		public bool? IsCashSelected;

		/// <summary>
		/// Until a choice is saved both filters are the default ones.
		/// </summary>
		public ConfigPlayersList()
		{
			PlayersCashFilter = new PlayersCashFilter();
			PlayersTournamentsFilter = new PlayersTournametnsFilter();
		}

		public static ConfigPlayersList I => instance ?? (instance = new ConfigPlayersList().Load());
	}
}
