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
    }
}
