using System;

namespace ZenreVex.Hud
{
    /// <summary>
    /// One message about a live table (a hand start, an action or a deal) sent by side software.
    /// </summary>
    public interface IDynamicMessageData
    {
        DynamicMessageTypes Type { get; }

        long GameNumber { get; }

        IntPtr TableHwnd { get; }

        string OriginalMessage { get; }
    }
}
