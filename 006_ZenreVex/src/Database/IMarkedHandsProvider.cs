using ZenreVex.ParseAndProcess;

namespace ZenreVex.Database
{
    /// <summary>
    /// Hands the user has marked to find them again.
    /// </summary>
    public interface IMarkedHandsProvider
    {
        void Mark(Hand hand);

        void Unmark(Hand hand);

        bool IsHandMarked(Hand hand);
    }
}
