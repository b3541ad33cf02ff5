using System;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Common shape for dynamic messages: message type, hand number, table handle and the raw text
    /// kept for logging.
    /// </summary>
    public class DynamicHandHistoryMessageData : IDynamicMessageData
    {
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public DynamicMessageTypes Type { get; set; }

        /// <summary>
        /// Gets or sets the gamenumber.
        /// </summary>
        /// <value>The gamenumber.</value>
        public long GameNumber { get; set; }

        /// <summary>
        /// Gets or sets the TableHWND.
        /// </summary>
        /// <value>The TableHWND.</value>
        public IntPtr TableHwnd { get; set; }

        public string OriginalMessage { get; set; }
    }
}
