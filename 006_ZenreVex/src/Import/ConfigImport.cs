using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// Settings of the manual import: the folder last imported from and how many last months of
    /// hands are imported (0: all).
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigImport : SingleFileObject<ConfigImport>
    {
        private static ConfigImport instance;

        [ProtoMember(1)] public string LastImportDirectory;

        /// <summary> The index of the chosen period in the import view's list; 0 means all hands. </summary>
        [ProtoMember(2)] public int LastMonthsToImport;

        public static ConfigImport I => instance ?? (instance = new ConfigImport().Load());
    }
}
