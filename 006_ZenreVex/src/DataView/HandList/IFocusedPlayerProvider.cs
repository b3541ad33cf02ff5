using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView.HandList
{
    /// <summary>
    /// Tells which player of a hand a hand list is about.
    /// </summary>
    public interface IFocusedPlayerProvider
    {
        NicknameRoom GetFocusedPlayer(Hand hand);
    }
}
