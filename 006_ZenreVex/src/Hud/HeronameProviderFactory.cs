using System.Collections.Generic;
using System.Linq;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Gives the hero name provider for a room's dynamic hands.
    /// </summary>
    public static class HeronameProviderFactory
    {
        public static IHeronameProvider GetHeronameProvider(Rooms room)
        {
            return new ConfigHeronameProvider();
        }

        /// <summary>
        /// The hero is the first player whom the heroname settings know as hero in that room
        /// (ConfigHeronames.IsHero); null when there is none.
        /// </summary>
        private class ConfigHeronameProvider : IHeronameProvider
        {
            public string GetHeroname(Rooms room, List<string> nicknames)
            {
                return nicknames.FirstOrDefault(x => ConfigHeronames.I.IsHero(x, room));
            }
        }
    }
}
