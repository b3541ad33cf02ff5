using System;
using System.Collections.Generic;
using Common;
using ZenreVex.DataModel;
using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A ready-made note text that can be added to a player in one click.
    /// </summary>
    [ProtoContract]
    public class QuickNote
    {
        [ProtoMember(1)]
        public string Text;
    }

    /// <summary>
    /// The quick notes of one note group.
    /// </summary>
    [ProtoContract]
    public class NoteGroupQuickNotes
    {
        [ProtoMember(1)]
        public Guid GroupId;

        [ProtoMember(2)]
        public List<QuickNote> QuickNotes = new List<QuickNote>();
    }

    /// <summary>
    /// Quick notes kept per note group id.
    /// </summary>
    public class QuickNotesRepository : KeyValueRepository<Guid, NoteGroupQuickNotes>
    {
        public QuickNotesRepository(IKeyValueRepositorySaveLoad<Guid, NoteGroupQuickNotes> saveLoad)
            : base(saveLoad, x => x.GroupId)
        {
        }
    }

    /// <summary>
    /// Tells that a quick note was added to a player under the given note group.
    /// </summary>
    public class QuickNoteAddedEventArgs
    {
        public Guid NoteGroupId;

        public Note Note;
    }
}
