using Common;
using System;
using ProtoBuf;

namespace ZenreVex.Config
{
	/// <summary>
	/// Logging switches, each stored as required so that false values survive a save and reload.
	/// </summary>
	[Serializable]
	[Config]
	[ViewModel(typeof(ConfigLogginViewModel))]
	[AutoView]
	[ProtoContract]
	public class ConfigLogging : SingleFileObject<ConfigLogging>
	{
		/// <summary>
		/// Created and loaded from file on first use; the null check is not thread-locked.
		/// </summary>
		static ConfigLogging _i;
		public static ConfigLogging I
		{
			get
			{
				if (_i == null)
					_i = new ConfigLogging().Load();

				return _i;
			}
		}

		[ProtoMember(1, IsRequired = true)]
		public bool EnableHudLogging;

		[ProtoMember(2, IsRequired = true)]
		public bool EnableAutoImportLogging;

		[ProtoMember(3, IsRequired = true)]
		public bool EnableDatabaseLogging;

		[ProtoMember(4, IsRequired = true)]
		public bool IsPokerMasterLoggingEnabled;
	}
}
