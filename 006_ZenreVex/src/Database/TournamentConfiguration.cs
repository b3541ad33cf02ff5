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
        /// When off, TournamentInfoRepository takes nothing from hands or summaries; on unless
        /// turned off, as the tournament reports and sessions read only what it took.
        /// </summary>
        [ProtoMember(1)]
        public bool EnableDebugParsing = true;
    }
}
