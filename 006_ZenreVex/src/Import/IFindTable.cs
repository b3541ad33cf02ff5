using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Finds the window of the table on which a hand is played.
    /// </summary>
    public interface IFindTable
    {
        /// <summary>
        /// The table window's handle, or zero when no open table matches.
        /// </summary>
        nint FindTable(Hand hand);
    }
}
