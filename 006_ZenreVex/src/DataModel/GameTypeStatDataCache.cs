/*
 * Builds per-game-type statistics on demand for a key-value cache by walking the configured
 * game-type tree. A type without subtypes yields the data stored in Psd for it. A type with
 * subtypes yields one accumulator that absorbs its own stored data and that of every descendant.
 * Psd must be assigned before the first lookup, since every load reads from it.
 */
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataModel
{
    public class GameTypeStatDataCache : KeyValueCache<int, GameTypeStatData>
    {
        public PlayerStatisticsData Psd { get; set; }

        /// <summary>
        /// The base receives a null delegate; values come from the LoadItem override below.
        /// </summary>
        public GameTypeStatDataCache() : base((System.Func<int, GameTypeStatData>)null)
        {
        }

        public override GameTypeStatData LoadItem(int key)
        {
            return CalculateValue(key);
        }

        private GameTypeStatData CalculateValue(int key)
        {
            // If the game type lookup gives null, the recursive method skips everything and
            // returns null.
            return CalculateValue(null, ConfigGameTypes.I.FindGameType(key));
        }

        private GameTypeStatData CalculateValue(GameTypeStatData res, GameTypeOption gt)
        {
            if (gt != null)
            {
                // The top-level call creates the accumulator, and nested calls reuse the one
                // passed in, so a whole subtree folds into a single object.
                res = res ?? new GameTypeStatData();

                GameTypeStatData current = Psd.GetGameTypeData(gt.Id);

                var subtypes = ConfigGameTypes.I.GetSubtypes(gt).ToList();
                if (subtypes.Count == 0)
                {
                    // A leaf type returns the stored data itself, possibly null, not a copy; on a
                    // recursive call the caller combines the return value into its accumulator.
                    return current;
                }

                if (current != null)
                {
                    res.CombineWith(current);
                }

                foreach (GameTypeOption option in subtypes)
                {
                    GameTypeStatData sub = CalculateValue(res, option);
                    // A nested type with its own subtypes returns res itself, already updated in
                    // place; the identity check keeps it from being combined into itself.
                    if (sub != null && sub != res)
                    {
                        res.CombineWith(sub);
                    }
                }
            }

            return res;
        }
    }
}
