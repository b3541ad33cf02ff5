/*
 * Generic version of that history: an entity is removed if present, then appended to the end.
 */
using System.Collections.Generic;
using Common;

namespace ZenreVex.FilterEditor
{
    public class ViewedMultiEntitiesProvider<T>
    {
        public List<T> ViewedEntities;

        private void AddFilter(T obj)
        {
            ViewedEntities.RemoveIfExists(obj);
            ViewedEntities.Add(obj);
        }
    }
}
