using System;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// An expression over stats that the user writes (a badge condition, a range report condition).
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class StatisticalExpression
    {
        [ProtoMember(1)]
        public string Value;
    }
}
