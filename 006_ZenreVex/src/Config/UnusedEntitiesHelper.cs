using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// Finds and removes the filters nothing uses: no popup profile, no HUD profile and no filter
    /// group shows them, and no filter they show depends on them.
    /// </summary>
    public static class UnusedEntitiesHelper
    {
        public static List<Filter> GetUnsedFilters()
        {
            var used = new HashSet<int>(
                Workflow.Get<Repository<PopupProfile>>().ListObjectsThreadSafe.SelectMany(x => x.Popup.GetFiltersToImportWithDependancies(new HashSet<int>()))
                    .Concat(Workflow.Get<Repository<HudProfile>>().ListObjectsThreadSafe.SelectMany(x => x.Popup.GetFiltersToImportWithDependancies(new HashSet<int>()))));

            // The filters of the groups, and what they depend on, each looked at once.
            var toVisit = new Queue<int>(Workflow.Get<Repository<FilterGroup>>().ListObjectsThreadSafe.Select(x => x.FilterId));
            while (toVisit.Count > 0)
            {
                int filterId = toVisit.Dequeue();
                if (!used.Add(filterId))
                    continue;
                Filter filter = filterId.GetEntity<Filter>();
                if (filter != null)
                {
                    foreach (int dependencyId in filter.GetFiltersToImport(new HashSet<int>()))
                        toVisit.Enqueue(dependencyId);
                }
            }

            return Workflow.Get<Repository<Filter>>().ListObjectsThreadSafe.Where(x => !used.Contains(x.Id)).ToList();
        }

        /// <summary>
        /// Moves every unused filter to the bin; returns how many were removed.
        /// </summary>
        public static int RemoveUnusedFilters()
        {
            var repository = Workflow.Get<Repository<Filter>>();
            List<Filter> unused = GetUnsedFilters();
            unused.ForEach(repository.RemoveAndDeleteObject);
            return unused.Count;
        }
    }
}
