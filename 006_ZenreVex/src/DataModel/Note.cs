/*
 * Protobuf-serialized record of one note: its id, its group's id and name, the note box content,
 * when it was written and a filter id.
 */
using System;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    [ProtoContract, Serializable]
    public class Note
    {
        [ProtoMember(1)]
        public Guid Id;

        [ProtoMember(2)]
        public Guid NoteGroupId;

        [ProtoMember(3)]
        public string NoteGroupName;

        [ProtoMember(4)]
        public NoteBoxData NoteBoxData;

        [ProtoMember(5)]
        public DateTime DateWritten;

        [ProtoMember(6)]
        public int FilterId;
    }
}
