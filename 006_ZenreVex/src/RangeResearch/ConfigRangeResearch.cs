using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.RangeResearch
{
    [ProtoContract]
    public class ConfigRangeResearch : SingleFileObject<ConfigRangeResearch>
    {
        /// <summary>
        /// Field number 1 identifies this value in the saved file, so it must stay the same for
        /// saved settings to load.
        /// </summary>
        [ProtoMember(1)]
        public int ReportPopupProfileId;
        private static ConfigRangeResearch _i;

        public static ConfigRangeResearch I
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _i ?? (_i = new ConfigRangeResearch().Load()); }
        }
    }
}
