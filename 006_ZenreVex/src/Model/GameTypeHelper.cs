using System.Linq;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Model
{
    public static class GameTypeHelper
    {
        /// <summary>
        /// The most specific configured game type the hand belongs to: among the game types it
        /// hits, the first that no other hit game type is strictly narrower than. Null when it hits
        /// none.
        /// </summary>
        public static GameTypeOption GetGameTypeOption(Hand hand)
        {
            var hits = ConfigGameTypes.I.GameTypes.Where(x => x.GameType.Hits(hand)).ToList();

            return hits.FirstOrDefault(x => !hits.Any(y => y.GameType.IsSubtypeOf(x.GameType) && !x.GameType.IsSubtypeOf(y.GameType)));
        }
    }
}
