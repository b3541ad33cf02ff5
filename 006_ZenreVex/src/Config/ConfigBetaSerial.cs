#region

using System;
using System.Runtime.CompilerServices;
using System.Xml.Schema;
using Common;
using ZenreVex.Common;
using ProtoBuf;

#endregion

namespace ZenreVex.Config
{
    [Serializable]
    [ProtoContract]
    public class ConfigBetaSerial : SingleFileObject<ConfigBetaSerial>
    {
        /// <summary>
        /// Cached instance behind I, filled on first access by loading the saved file.
        /// </summary>
        private static ConfigBetaSerial i;

        /// <summary>
        /// Stored as proto field 1; this number must stay fixed for saved files to keep loading.
        /// </summary>
        [ProtoMember(1)]
        public string BetaSerial;

        public static ConfigBetaSerial I => i ?? ( i = new ConfigBetaSerial().Load() );
    }
}
