using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// Older kinds of saved template. MultiEntity keeps their ProtoInclude tags (16 to 18) so that
    /// stored settings holding them still load; new templates are Template&lt;T&gt;.
    /// </summary>
    [ProtoContract]
    public class TemplatedBorder : MultiEntity
    {
    }

    [ProtoContract]
    public class TemplatedBackground : MultiEntity
    {
    }

    [ProtoContract]
    public class TemplatedFont : MultiEntity
    {
    }
}
