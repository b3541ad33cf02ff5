using ZenreVex.ParseAndProcess;

namespace ZenreVex.Database
{
    /// <summary>
    /// Gives a hand by its id in the database.
    /// </summary>
    public interface IHandsProvider
    {
        Hand GetHand(int idInDatase);
    }
}
