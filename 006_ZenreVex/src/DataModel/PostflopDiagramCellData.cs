/*
 * Holds, for one filter group, a hand count and the ids of the hands it hit, as a protobuf message
 * that PostflopDiagramData fills.
 */
using System.Collections.Generic;
using ProtoBuf;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class PostflopDiagramCellData
    {
        [ProtoMember(1)]
        public int FilterGroupId { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        [ProtoMember(2)]
        public int HandsCount { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// AddHand keeps these ids distinct and either prepends or appends them.
        /// </summary>
        [ProtoMember(3)]
        public List<int> ListAvailableHandsId { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }
}
