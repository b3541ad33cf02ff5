/*
 * A serialized record of a note group's title and id.
 */
using System;
using ZenreVex.Common;
using ZenreVex.Properties;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class NotesContainer : ProtoObject
    {
        [ProtoMember(1)]
        public string NoteGroupTitle;

        [ProtoMember(2)]
        public Guid Id;

        /// <summary>
        /// Builds a new NoteGroup on every read, so edits to the result never reach this container.
        /// </summary>
        public NoteGroup NoteGroup => new NoteGroup
        {
            Id = Id,
            Title = NoteGroupTitle
        };
    }
}
