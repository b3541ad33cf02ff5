using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A stats table cell showing the player's nickname (or alias title).
    /// </summary>
    [ProtoContract]
    public class NicknameCellContent : ProtoObject
    {
    }
}
