/*
 * Holds a note box's content, a XAML text plus a list of hands with offset indexes, serialized by
 * protobuf field numbers. Both types render short diagnostic strings.
 */
using System.Collections.Generic;
using Common;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    [ProtoContract, System.Serializable]
    public class NoteBoxData
    {
        [ProtoMember(1)]
        public string DocumentsXaml;

        [ProtoMember(2)]
        public List<NotedHand> NotedHands;

        public bool IsEmpty()
        {
            // NotedHands must be non-null here. A box with only whitespace text and no hands
            // counts as empty.
            return string.IsNullOrWhiteSpace(DocumentsXaml) && NotedHands.Count == 0;
        }

        public override string ToString()
        {
            return
                $"{nameof(NoteBoxData)}. \n" +
                $"{nameof(DocumentsXaml)} == {DocumentsXaml}" +                
                $"\n{nameof(NotedHands)} = \n{NotedHands.AggregateToStr(x => x.ToString(), "\n")}";
        }
    }

    [ProtoContract, System.Serializable]
    public class NotedHand
    {
        [ProtoMember(1)]
        public string Hh;

        [ProtoMember(2)]
        public int OffsetIndex;

        public override string ToString()
        {
            // Only the first line of the hand text is shown, followed by an ellipsis. Hh must be
            // non-null.
            return $"{nameof(NotedHand)}. {nameof(OffsetIndex)} = {OffsetIndex}," +
                   $" {nameof(Hh)} = {Hh.Split('\n')[0]}...";
        }
    }
}
