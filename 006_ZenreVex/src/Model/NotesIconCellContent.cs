using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A stats table cell showing the icon that opens the player's notes.
    /// </summary>
    [ProtoContract]
    public class NotesIconCellContent : ProtoObject
    {
    }
}
