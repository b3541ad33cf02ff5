using System;
using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// One tab of a popup: a titled page holding placed items.
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class StatPage : MultiEntity
    {
        [ProtoMember(1)]
        public string Title;

        [ProtoMember(2)]
        public List<StatPageItem> StatPageItems = new List<StatPageItem>();
    }
}
