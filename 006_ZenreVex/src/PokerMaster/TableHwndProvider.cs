using System;

namespace ZenreVex.PokerMaster
{
    /// <summary>
    /// Finds the window of the poker table an emulator process shows; each emulator has its own
    /// provider.
    /// </summary>
    public abstract class TableHwndProvider
    {
        /// <summary>
        /// Whether the process is the emulator this provider knows.
        /// </summary>
        public abstract bool CanProvide(int processId);

        /// <summary>
        /// The table window of the process.
        /// </summary>
        public abstract IntPtr LoadItem(int processId);
    }
}
