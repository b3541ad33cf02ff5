using Common;
using ProtoBuf;

namespace ZenreVex.PokerMaster
{
    /// <summary>
    /// Settings of the PokerMaster add-on.
    /// </summary>
    [ProtoContract]
    public class ConfigPokerMaster : SingleFileObject<ConfigPokerMaster>
    {
        private static ConfigPokerMaster instance;

        public static ConfigPokerMaster I => instance ?? (instance = new ConfigPokerMaster().Load());

        /// <summary>
        /// Set once the licence server has answered with an add-on subscription for this user, so
        /// the add-on's panel is shown from then on.
        /// </summary>
        [ProtoMember(1)]
        public bool IsRelevantToUser;
    }
}
