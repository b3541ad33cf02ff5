using Common;
using ZenreVex.Poker;
using ProtoBuf;
using System;

namespace ZenreVex.DataView
{
	/// <summary>
	/// The sessions window's last choices: the player or alias, the date range and whether the
	/// tournament sessions were shown.
	/// </summary>
	[Serializable]
	[ProtoContract]
	public class ConfigSessions : SingleFileObject<ConfigSessions>
	{
		static ConfigSessions _i;

		public static ConfigSessions I
		{
			get
			{
				if (_i == null)
					_i = new ConfigSessions().Load();

				return _i;
			}
		}

		[ProtoMember(1)]
		public NicknameRoom? LastSelectedPlayer = null;

		[ProtoMember(2)]
		public int LastSelectedAliasId = 0;

		[ProtoMember(3)]
		public ReportDateRange DateRange;

		[ProtoMember(4)]
		public bool IsTourniesSessionsSelected;
	}
}
