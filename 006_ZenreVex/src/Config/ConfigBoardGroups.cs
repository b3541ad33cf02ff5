/*
 * Holds the saved sets of board-group ids for flop, turn and river, shared as one lazily loaded
 * instance through I.
 */
using Common;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Config
{
	[Serializable]
	[ProtoContract]
	[ConfigAttribute]
	[ViewModel(typeof(ConfigBoardGroupsViewModel))]
	public class ConfigBoardGroups : SingleFileObject<ConfigBoardGroups>
	{
		private static ConfigBoardGroups configBoardGroups;

		public static ConfigBoardGroups I => configBoardGroups ?? (configBoardGroups = new ConfigBoardGroups().Load());

		[ProtoMember(1)]
		public List<int> FlopGroups = new List<int>();

		[ProtoMember(2)]
		public List<int> TurnGroups = new List<int>();

		[ProtoMember(3)]
		public List<int> RiverGroups = new List<int>();

		public IEnumerable<int> GetAllBoardGroupsIds()
		{
			// Union yields each id only once, in first-seen order: flop [1,2] and turn [2,3] give
			// 1,2,3.
			return FlopGroups.Union(TurnGroups).Union(RiverGroups);
		}
	}
}
