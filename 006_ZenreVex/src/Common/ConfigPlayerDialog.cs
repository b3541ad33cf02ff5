using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Common {
    [Serializable]
    [ProtoContract]
    public class ConfigPlayerDialog : SingleFileObject<ConfigPlayerDialog> {
        private static ConfigPlayerDialog _instance;

        public static ConfigPlayerDialog I {
            get { return _instance ?? (_instance = new ConfigPlayerDialog().Load()); }
        }

        [ProtoMember(1)] public List<NicknameRoom> LastSelectedPlayers = new List<NicknameRoom>();

        [ProtoMember(2)] public List<int> LastSelectedAliasIds = new List<int>();

        /// <summary>
        /// Ids are resolved to entities each time this is enumerated, and NotNull is applied to the
        /// results.
        /// </summary>
        public IEnumerable<PlayerAlias> LastSelectedAliases => LastSelectedAliasIds
            .Select(x => x.GetEntity<PlayerAlias>()).NotNull();


        public const int MaxAliasesToKeep = 5;

        /// <summary>
        /// Moves the id to the front and trims the list to five. For example, selecting 8 in
        /// [3,7,9,1,4] gives [8,3,7,9,1,4], and then the last entry is dropped to give [8,3,7,9,1].
        /// </summary>
        public void OnAliasSelected(int aliasId) {
            LastSelectedAliasIds.RemoveIfExists(aliasId);
            LastSelectedAliasIds.Insert(0, aliasId);
            if (LastSelectedAliasIds.Count > MaxAliasesToKeep) LastSelectedAliasIds.RemoveLast();
        }

        public const int MaxPlayersToKeep = 10;

        /// <summary>
        /// Returns false and leaves the list as it is when the player is already first. Otherwise
        /// the player moves to the front and the method returns true.
        /// </summary>
        public bool OnPlayerSelected(NicknameRoom player) {
            //No duplicates
            if (Equals(LastSelectedPlayers.FirstOrDefault(), player)) return false;
            LastSelectedPlayers.Remove(player);
            LastSelectedPlayers.Insert(0, player);
            if (LastSelectedPlayers.Count > MaxPlayersToKeep) {
                LastSelectedPlayers.RemoveLast();
            }
            return true;
        }
    }
}
