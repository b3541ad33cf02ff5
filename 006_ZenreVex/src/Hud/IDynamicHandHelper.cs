using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Turns one dynamic message of a room's table window into a hand, or null when the message
    /// holds no hand yet.
    /// </summary>
    public interface IDynamicHandHelper
    {
        Hand OnReceived(string msg);
    }
}
