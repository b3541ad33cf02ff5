/*
 * Serves hands by integer id through the KeyValueCache base, which is given
 * HandsFromDatabaseProvider.GetHand as its loader; GetHand forwards the id to the base's LoadItem.
 */
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Database
{
    public class HandsCache : KeyValueCache<int, Hand>, IHandsProvider
    {
        public HandsCache()
            : base(HandsFromDatabaseProvider.GetHand)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Hand GetHand(int idInDatase)
        {
            return LoadItem(idInDatase);
        }
    }
}
