using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The notes on one player, or on an alias (AliasId not 0), merged from its players' notes.
    /// Notes with a FilterId belong to a statistic; the others are free notes.
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class PlayerNotes
    {
        [ProtoMember(1)]
        public NicknameRoom Player;

        [ProtoMember(2)]
        public int AliasId;

        [ProtoMember(3)]
        public List<Note> Notes = new List<Note>();

        public bool IsAliasNotes => AliasId != 0;

        public PlayerAliasKey PlayerAliasKey =>
            IsAliasNotes ? PlayerAliasKey.FromAlias(AliasId) : PlayerAliasKey.FromSinglePlayer(Player);

        public bool IsEmpty()
        {
            return Notes == null || Notes.Count == 0;
        }

        public bool IsEmptyExceptStatNotes()
        {
            return IsEmpty() || Notes.All(x => x.FilterId != 0);
        }

        /// <summary>
        /// The ids of the stats that have notes (a note with FilterId 0 belongs to no stat).
        /// </summary>
        public HashSet<int> GetFilterIdsWithNotes()
        {
            return new HashSet<int>(Notes.Where(x => x.FilterId != 0).Select(x => x.FilterId));
        }

        public void AddNotes(IEnumerable<Note> notes)
        {
            Notes.AddRange(notes);
        }
    }
}
