using Common;
using ProtoBuf;

namespace ZenreVex.Database
{
    /// <summary>
    /// Settings of the tournament data taken from hands and summaries.
    /// </summary>
    [ProtoContract]
    public class TournamentConfiguration : SingleFileObject<TournamentConfiguration>
    {
        private static TournamentConfiguration instance;
        public static TournamentConfiguration I
        {
            get { return instance ?? (instance = new TournamentConfiguration().Load()); }
        }

        /// <summary>
        /// When off, TournamentInfoRepository takes nothing from hands or summaries.
        /// </summary>
        [ProtoMember(1)]
        public bool EnableDebugParsing;
    }
}
