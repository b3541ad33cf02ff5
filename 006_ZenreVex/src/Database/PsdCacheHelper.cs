using System.Runtime.CompilerServices;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.Database
{
    public class PsdCacheHelper
    {
        private static PsdCache psdCache;
        private static AliasPsdCache aliasPsdCache;

        static PsdCacheHelper()
        {
             psdCache = Workflow.Get<PsdCache>();
             aliasPsdCache = Workflow.Get<AliasPsdCache>();
        }

#if DEBUG
        [MethodImpl(MethodImplOptions.NoInlining)]
#endif
        public static PlayerStatisticsData GetPsd(PlayerAliasKey key)
        {
            if (key.IsAlias)
                return aliasPsdCache.GetAliasPsd(key.AliasId);

            return psdCache.GetPsd(key.SinglePlayer);
        }
    }
}
