/*
 * Supplies hands to a lazily loading collection keyed by hand id. The base class holds the id
 * list, and LoadItem fetches a single hand from the database by its id.
 */
using System;
using System.Collections.Generic;
using ZenreVex.Common.Infrastructure;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class HandsLazyObservableCollection : LazyObservableCollection<Int32, Hand>
    {
        public HandsLazyObservableCollection(List<int> handIds) : base(handIds)
        {
        }

        public override Hand LoadItem(Int32 handId)
        {
            return HandsFromDatabaseProvider.GetHand(handId);
        }
    }
}
