/*
 * Holds two sets of win graph options, one for cash games and one for tournaments, picked by a
 * flag, and persists them through the SingleFileObject base using protobuf member numbers.
 */
using System;
using System.Xml.Serialization;
using Common;
using ProtoBuf;

namespace ZenreVex.DataView
{
	[ProtoContract]
	[Serializable]
	public class ConfigWinGraphOptions : SingleFileObject<ConfigWinGraphOptions>
	{
		private static ConfigWinGraphOptions instance;
		/// <summary>
		/// The first access creates and loads the shared instance, and later accesses reuse it.
		/// </summary>
		public static ConfigWinGraphOptions I => instance ?? (instance = new ConfigWinGraphOptions().Load());
		[ProtoMember(1)]
		public WinGraphOptions CashOptions;
		[ProtoMember(2)]
		public WinGraphOptions TournamentOptions;

		public WinGraphOptions GetOptions(bool isTournament)
		{
			return isTournament ? TournamentOptions : CashOptions;
		}

		public ConfigWinGraphOptions SetOptions(WinGraphOptions options, bool isTournament)
		{
			if (isTournament)
				TournamentOptions = options;
			else
				CashOptions = options;

			return this;
		}
	}
}
