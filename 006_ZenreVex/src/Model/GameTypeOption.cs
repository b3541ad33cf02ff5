using System;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// A game type the user keeps statistics for (ConfigGameTypes): which hands belong to it, the
    /// popup and HUD profiles shown for it and who counts as a regular in it.
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class GameTypeOption
    {
        /// <summary>
        /// Stands for hands that match no configured game type; its Id 0 is never a configured
        /// one.
        /// </summary>
        public static readonly GameTypeOption Unrecognized = new GameTypeOption { Name = "Unrecognized", GameType = new GameType() };

        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public GameType GameType { get; set; }

        [ProtoMember(4)]
        public int PopupProfileId { get; set; }

        [ProtoMember(5)]
        public int HudProfileId { get; set; }

        [ProtoMember(6)]
        public string PopupProfileName { get; set; }

        [ProtoMember(7)]
        public string HudProfileName { get; set; }

        [ProtoMember(8)]
        public FishRegOption FishRegOption { get; set; } = new FishRegOption();

        public GameTypeOption()
        {
        }

        /// <summary>
        /// A null fishRegOption keeps the default one, under which every player is a regular.
        /// </summary>
        public GameTypeOption(int id, string name, GameType gameType, string popupProfileName, string hudProfileName,
            FishRegOption fishRegOption)
        {
            Id = id;
            Name = name;
            GameType = gameType;
            PopupProfileName = popupProfileName;
            HudProfileName = hudProfileName;
            if (fishRegOption != null)
                FishRegOption = fishRegOption;
        }
    }
}
