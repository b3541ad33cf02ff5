using System;
using System.Runtime.CompilerServices;
using ProtoBuf;

namespace Common
{
    [ProtoContract]
    [Serializable]
    public class ConfigDatabaseConnection : SingleFileObject<ConfigDatabaseConnection>, IConnectionProvider
    {
        private static ConfigDatabaseConnection instance;

        /// <summary>
        /// Lazily loads the saved setting on first read; assigning replaces the shared instance,
        /// and assigning null makes the next read load again.
        /// </summary>
        public static ConfigDatabaseConnection I
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The check and assignment are not locked, so two threads reading first at once
                // may each call Load and the last write wins.
                return ConfigDatabaseConnection.instance ?? (ConfigDatabaseConnection.instance = new ConfigDatabaseConnection().Load());
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ConfigDatabaseConnection.instance = value;
            }
        }

        /// <summary>
        /// Protobuf field numbers fix the saved layout; changing or reusing 1 or 2 breaks reading
        /// existing files.
        /// </summary>
        [ProtoMember(1)]
        public ServerConnection ServerConnection { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        [ProtoMember(2)]
        public string DatabaseName { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
    }
}
