using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The hands the hand details window opened from a list can move through.
    /// </summary>
    public interface IHandPlotNavigationProvider
    {
        bool IsPreviousHandAvailable { get; }

        bool IsNextHandAvailable { get; }

        /// <summary>
        /// Moves to the hand before the current one and returns it; null when it can't be read.
        /// Should be called only while IsPreviousHandAvailable.
        /// </summary>
        Hand PreviousHand();

        /// <summary>
        /// Moves to the hand after the current one and returns it; null when it can't be read.
        /// Should be called only while IsNextHandAvailable.
        /// </summary>
        Hand NextHand();
    }
}
