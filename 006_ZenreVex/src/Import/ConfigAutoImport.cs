using System;
using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Database;

namespace ZenreVex.Config
{
    /// <summary>
    /// Settings of the auto import: the folders watched for new hand histories, archiving of old
    /// files, and import of new hands from another tracker's database.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigAutoImport : SingleFileObject<ConfigAutoImport>
    {
        private static ConfigAutoImport instance;

        [ProtoMember(1)] public List<string> AutoImportFolders = new List<string>();

        [ProtoMember(2)] public bool EnableArchive;

        [ProtoMember(3)] public string ArchiveDirectory;

        [ProtoMember(4)] public bool EnableImportFromSideTracker;

        [ProtoMember(5)] public string SideDatabaseName;

        [ProtoMember(6)] public ServerConnection SideServerConnection;

        /// <summary> How old a file must be, in ms, before it is archived. </summary>
        [ProtoMember(7)] public int ArchiveHandsIntervalMs = 60 * 60 * 1000;

        /// <summary> How often, in ms, the watched folders are checked for new files. </summary>
        [ProtoMember(8)] public int MonitorNewHandsIntervalMs = 1000;

        /// <summary> Files written within this many minutes count as fresh at start-up. </summary>
        [ProtoMember(9)] public int FreshHandsPeriodMin = 60;

        /// <summary>
        /// The side tracker's service, found on first use from SideServerConnection and
        /// SideDatabaseName; its Value is null when the database is not one whose new hands can be
        /// read. Not saved.
        /// </summary>
        public Lazy<SideTrackerServiceBase> SideTrackerService;

        public static ConfigAutoImport I
        {
            get
            {
                if (instance == null)
                {
                    instance = new ConfigAutoImport().Load();
                    instance.ResetSideTrackerService();
                }
                return instance;
            }
        }

        /// <summary>
        /// Forgets the service found so far, so the next use looks the side database up again.
        /// </summary>
        public void ResetSideTrackerService()
        {
            ServerConnection serverConnection = SideServerConnection;
            string databaseName = SideDatabaseName;
            SideTrackerService = new Lazy<SideTrackerServiceBase>(() =>
                serverConnection == null || databaseName == null
                    ? null
                    : SideTrackersHelper.GetSideTrackerService(serverConnection, databaseName) as SideTrackerServiceBase);
        }
    }
}
