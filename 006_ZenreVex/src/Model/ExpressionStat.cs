using System;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A stat computed from other stats by an expression the user writes.
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class ExpressionStat : MultiEntity
    {
        /// <summary>
        /// The expression over other stats that gives the stat's value.
        /// </summary>
        [ProtoMember(1)]
        public StatisticalExpression Expression;
    }
}
