using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A popup (or a HUD): tabs of stat pages, their background and where the tab strip sits. A
    /// popup can itself be placed on a stat page of another popup.
    /// </summary>
    [ProtoContract]
    public class Popup : ProtoObject, IHasFiltersToImport
    {
        [ProtoMember(1)]
        public List<StatPage> StatPages = new List<StatPage>();

        [ProtoMember(2)]
        public string Background;

        [ProtoMember(3)]
        public bool IsSmallerTabsSize;

        [ProtoMember(4)]
        public PopupTabsPlacement TabsPlacement;

        private IEnumerable<StatPageItem> AllItems => StatPages.Where(x => x.StatPageItems != null).SelectMany(x => x.StatPageItems);

        public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemsIds)
        {
            return AllItems.SelectMany(x => x.GetFiltersToImport(importedItemsIds));
        }

        /// <summary>
        /// The popup's filters and, repeatedly, the filters those filters depend on. Each filter
        /// is looked at once; ids of filters that no longer exist are still returned.
        /// </summary>
        public IEnumerable<int> GetFiltersToImportWithDependancies(HashSet<int> importedItemsIds)
        {
            var result = new List<int>();
            var seen = new HashSet<int>();
            var toVisit = new Queue<int>(GetFiltersToImport(importedItemsIds));
            while (toVisit.Count > 0)
            {
                int filterId = toVisit.Dequeue();
                if (!seen.Add(filterId))
                    continue;
                result.Add(filterId);

                Filter filter = filterId.GetEntity<Filter>();
                if (filter != null)
                {
                    foreach (int dependencyId in filter.GetFiltersToImport(importedItemsIds))
                        toVisit.Enqueue(dependencyId);
                }
            }

            return result;
        }

        public Popup()
        {
        }

        /// <summary>
        /// A popup of the one page.
        /// </summary>
        public Popup(StatPage statPage)
        {
            StatPages.Add(statPage);
        }

        /// <summary> A deep copy made through protobuf. </summary>
        public Popup Clone()
        {
            return this.CloneByProto();
        }

        /// <summary>
        /// The items of every page, those of nested popups included.
        /// </summary>
        public IEnumerable<StatPageItem> GetAllStatPageItems()
        {
            foreach (StatPageItem item in AllItems)
            {
                yield return item;
                if (item.Content is Popup popup)
                {
                    foreach (StatPageItem nested in popup.GetAllStatPageItems())
                        yield return nested;
                }
            }
        }

        /// <summary>
        /// The cells of every stats table on the pages, those of nested popups included.
        /// </summary>
        public IEnumerable<StatsTableCell> GetAllCells()
        {
            return GetAllStatPageItems().Select(x => x.Content).OfType<StatsTable>().Where(x => x.Cells != null).SelectMany(x => x.Cells);
        }

        /// <summary>
        /// The notes containers on every page, those of nested popups included.
        /// </summary>
        /// <summary>
        /// The notes containers of the popup, one per note group (the first found).
        /// </summary>
        public IEnumerable<NotesContainer> GetAllNotesContainersDistinct()
        {
            return GetAllNotesContainers().GroupBy(x => x.Id).Select(x => x.First());
        }

        public IEnumerable<NotesContainer> GetAllNotesContainers()
        {
            foreach (StatPageItem item in AllItems)
            {
                if (item.Content is NotesContainer notesContainer)
                    yield return notesContainer;
                else if (item.Content is Popup popup)
                {
                    foreach (NotesContainer nested in popup.GetAllNotesContainers())
                        yield return nested;
                }
            }
        }
    }
}
