/*
 * A named, protobuf-serialized set of hand ids tied to a filter id, which can build the SQL query
 * that fetches those hands' histories.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class HandsSet
    {
        [ProtoMember(1)]
        public int Id;

        [ProtoMember(2)]
        public string Name = "";

        [ProtoMember(3)]
        public int FilterId;

        [ProtoMember(4)]
        public List<int> HandsIds;

        [ProtoMember(5)]
        public string ProgressDescription = "";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return Name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetHandsQuery()
        {
            // Ids are joined by commas with none after the last, so ids 4 and 9 give "... WHERE
            // hh_id in (4,9)". An empty list gives "in ()".
            var sb = new StringBuilder("SELECT hh_id, room_id, hh FROM handhistory WHERE hh_id in (");
            for (var i = 0; i < HandsIds.Count; i++)
            {
                sb.Append(HandsIds[i] + (i == HandsIds.Count - 1 ? "" : ","));
            }
            sb.Append(")");
            return sb.ToString();
        }
    }
}
