namespace ZenreVex.Config
{
    using System.Runtime.CompilerServices;
    using global::Common;
    using global::ZenreVex.Poker;
    using global::ZenreVex.Replayer;
    using global::ProtoBuf;

    [System.Serializable]
    [Config]
    [ViewModel(typeof(ConfigReplayerViewModel))]
    [AutoView]
    [ProtoContract]
    public class ConfigReplayer : SingleFileObject<ConfigReplayer>
    {
        private static ConfigReplayer m_instance;

        /// <summary>
        /// This is a static field, not a const, so it can be changed at run time. It is the key
        /// passed to the repository for the fallback profile.
        /// </summary>
        public static string DefaultProfileRootDir = "\\Nova [PS]";
        public const int DefaultReplayerWidth      = 700;

        /// <summary>
        /// With IsRequired = true, protobuf-net writes the value even when it is false, instead of
        /// leaving out the default.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public bool ShowOpponentsCards;
        [ProtoMember(2, IsRequired = true)]
        public bool ShowBbsInsteadOfAmounts;
        /// <summary>
        /// AutoView(IsIngored = true) marks this member to be left out of the automatic view.
        /// </summary>
        [AutoView(IsIngored = true)]
        [ProtoMember(3)]
        public double MiniReplayerWidth;
        [AutoView(IsIngored = true)]
        [ProtoMember(4)]
        public double ReplayerWidth;
        [ProtoMember(5)]
        public int AutoPlayActionIntervalMs;

        [AutoView(IsIngored = true)]
        [ProtoMember(6)]
        public SerializableDictionary<Rooms, string> ReplayersForRooms;

        [ProtoMember(7, IsRequired = true)]
        public bool ShowHerosCards;
        [ProtoMember(8, IsRequired = true)]
        public bool SynscronizeHUDWithRealGame;
        [ProtoMember(9, IsRequired = true)]
        public bool ReplayerAlwaysOnTop;

        public ConfigReplayer()
        {
            // The dictionary is created here so GetReplayerProfile can call ContainsKey on a fresh
            // instance without a null check.
            ReplayersForRooms = new SerializableDictionary<Rooms, string>();
        }

        public static ConfigReplayer I { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_instance ?? (m_instance = new ConfigReplayer().Load()); } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReplayerProfile GetReplayerProfile(Rooms room)
        {
            // A room with a mapped profile that the repository returns as null also falls back to
            // the default profile.
            return ReplayersForRooms.ContainsKey(room) ? 
                ReplayerProfileRepository.GetReplayerProfile(ReplayersForRooms[room]) ?? ReplayerProfileRepository.GetReplayerProfile(DefaultProfileRootDir) : 
                ReplayerProfileRepository.GetReplayerProfile(DefaultProfileRootDir);
        }
    }
}
