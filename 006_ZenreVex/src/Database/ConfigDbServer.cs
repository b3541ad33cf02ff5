/*
 * Holds the database-server settings as a lazily loaded singleton stored with protobuf-net through
 * SingleFileObject. Callers read ServerConnection, DatabaseName and DataDirectory, which choose
 * between the fixed bundled-server values and the user's custom ones according to
 * IsUsingCustomServer. Load first moves a settings file from the older Config folder into place,
 * then defers to the base loader.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.Database
{
	[Serializable]
	[ProtoContract]
	public class ConfigDbServer : SingleFileObject<ConfigDbServer>, IConnectionProvider
	{
		private static ConfigDbServer instance;

		// The bundled cluster is made by PgBundledServerHelper.InitDatabaseCluster: superuser
		// postgres, no password on local connections.
		public ServerConnection BundledServerConnection = new ServerConnection { Host = "localhost", Port = 5432, User = "postgres", Password = "", Timeout = "15", CommandTimeout = "0", PoolSize = 100 };

		[ProtoMember(1)] public string BundledServerDatabaseName = "CalsaLia3";

		[ProtoMember(2)] public bool IsUsingCustomServer;

		[ProtoMember(3)] public ServerConnection CustomServerConnection;

		/// <summary>
		/// Backed by customServerDatabaseName below; while IsUsingCustomServer is false the value
		/// is kept but ignored by DatabaseName.
		/// </summary>
		[ProtoMember(4)] public string CustomServerDatabaseName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return customServerDatabaseName; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { customServerDatabaseName = value; }
		}

		[ProtoMember(5)] public string CustomDataDirectory;

		public static ConfigDbServer I
		{
			// The first read builds the instance through Load, so it may move and read the
			// settings file.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return instance ?? (instance = new ConfigDbServer().Load()); }
		}

		public ServerConnection ServerConnection
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return IsUsingCustomServer ? CustomServerConnection : BundledServerConnection; }
		}

		public string DatabaseName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return IsUsingCustomServer ? CustomServerDatabaseName : BundledServerDatabaseName; }
		}

		public string DataDirectory
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Only the path's root is checked, so a missing folder on an existing drive is
				// still returned; a blank value or an absent drive falls back to the AppData path.
				if (!string.IsNullOrWhiteSpace(CustomDataDirectory) && Directory.Exists(System.IO.Path.GetPathRoot(CustomDataDirectory)))
					return CustomDataDirectory;
				return $@"{Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)}\CalsaLia\h2ndb";
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override ConfigDbServer Load()
		{
			string oldPath = null;
			if (!File.Exists(Path))
			{
				// Migration runs only when no file exists at Path: an old DbServer.cg in the
				// working directory's Config folder is moved there so the base Load reads it.
				oldPath = Environment.CurrentDirectory + "\\Config\\DbServer.cg";

				if (File.Exists(oldPath))
				{
					File.Move(oldPath, Path);
				}
			}
			return base.Load();
		}

		private string customServerDatabaseName;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConfigDbServer SetCustomServer(ServerConnection serverConnection, string databaseName)
		{
			// This only changes fields in memory; nothing here writes the file.
			IsUsingCustomServer = true;
			CustomServerConnection = serverConnection;
			CustomServerDatabaseName = databaseName;
			return this;
		}
	}
}
