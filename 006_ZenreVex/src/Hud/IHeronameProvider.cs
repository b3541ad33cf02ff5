using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Picks the hero among the players of a dynamic hand that does not name him.
    /// </summary>
    public interface IHeronameProvider
    {
        string GetHeroname(Rooms room, List<string> nicknames);
    }
}
