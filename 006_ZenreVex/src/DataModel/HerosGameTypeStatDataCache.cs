using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Model;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Caches a hero's statistics per game type, combined over the configured subtypes.
    /// </summary>
    public class HerosGameTypeStatDataCache : KeyValueCache<HerosGameTypeDataKey, GameTypeStatData>
    {
        public PlayerStatisticsData Psd { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public HerosGameTypeStatDataCache() : base((System.Func<HerosGameTypeDataKey, GameTypeStatData>)null)
        {
        }

        public override GameTypeStatData LoadItem(HerosGameTypeDataKey key)
        {
            return GetHerosGameTypeData(key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private GameTypeStatData GetHerosGameTypeData(HerosGameTypeDataKey key) => GetHerosGameTypeData(null, ConfigGameTypes.I.FindGameType(key.GameTypeOptionId), key);

        [MethodImpl(MethodImplOptions.NoInlining)]
        private GameTypeStatData GetHerosGameTypeData(GameTypeStatData result, GameTypeOption gameType, HerosGameTypeDataKey key)
        {
            // An unknown game type returns the passed result, which is null at the top-level call.
            if (gameType != null)
            {
                var some = Psd.GetHerosGameTypeData(key);
                List<GameTypeOption> subTypes = ConfigGameTypes.I.GetSubtypes(gameType).ToList();
                // A top-level game type with no subtypes returns its own data directly, and that data may be
                // null.
                if (subTypes.Count == 0 && result == null)
                    return some;
                result = result ?? new GameTypeStatData();
                if (some != null)
                    result.CombineWith(some);
                // Every subtype is walked with the same result object and its own key, so data
                // builds up in one instance.
                foreach (var c in subTypes)
                {
                    GetHerosGameTypeData(result, c, new HerosGameTypeDataKey { GameTypeOptionId = c.Id, HeroId = key.HeroId });
                }
            }

            return result;
        }
    }
}
