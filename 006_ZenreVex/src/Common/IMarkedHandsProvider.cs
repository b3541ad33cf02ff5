using ZenreVex.ParseAndProcess;

namespace ZenreVex.Common
{
    /// <summary>
    /// The hands the user has marked.
    /// </summary>
    public interface IMarkedHandsProvider
    {
        void Mark(Hand hand);

        void Unmark(Hand hand);

        bool IsHandMarked(Hand hand);
    }
}
