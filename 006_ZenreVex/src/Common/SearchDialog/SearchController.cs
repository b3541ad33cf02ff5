/*
 * Debounces search text changes and runs the search on a dispatcher timer. Each change is
 * lowercased and stored as the latest text, and a 500 ms timer is started for it; on tick, only a
 * timer whose text still equals the latest one searches. The search scores every provider item
 * through the hit policy, sets each item's hit flag and priority, and caps hits at
 * MaxResultsCount. It then marks the folder tree and raises SearchResultsUpdated with the hits in
 * provider order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace ZenreVex.Common.SearchDialog
{
    public class SearchController : ISearchBoxObserver
    {
        private readonly ISearchableItemsProvider searchableItemsProvider;
        private readonly ISearchHitPolicy searchHitPolicy;
        private readonly ISearchableFolder foldersTreeFilter;
        private string lastSearchedText;

        public SearchController(ISearchableItemsProvider searchableItemsProvider, ISearchHitPolicy searchHitPolicy, ISearchableFolder foldersTreeFilter, int maxResultsCount)
        {
            this.searchableItemsProvider = searchableItemsProvider;
            this.searchHitPolicy = searchHitPolicy;
            this.foldersTreeFilter = foldersTreeFilter;
            MaxResultsCount = maxResultsCount;
        }

        public int MaxResultsCount { get; set; }

        public event Action<List<ISearchableItem>> SearchResultsUpdated;

        public void OnSearchStarted() { }

        public void OnSearchCompleted() { }

        public void OnSearchedTextChanged(string searchedText)
        {
            // A new timer is made per change. For example, typing "ab" then "abc" within 500 ms
            // makes the "ab" timer's tick find lastSearchedText is "abc", so it returns without
            // searching.
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };

            searchedText = searchedText.ToLower();
            lastSearchedText = searchedText;
            timer.Tick += (s, e) =>
            {
                // Disabling on the first tick makes each timer fire only once.
                timer.IsEnabled = false;

                if (searchedText != lastSearchedText)
                    return;

                var hitedItems = 0;
                var searchResults = new List<ISearchableItem>();

                foreach (var item in searchableItemsProvider.GetSearchableItems())
                {
                    // Items past the cap are still visited and reset to non-hit with priority
                    // int.MaxValue, so flags from an earlier search do not linger.
                    if (hitedItems >= MaxResultsCount)
                    {
                        item.HitsSearchCriteria = false;
                        item.SearchPriority = int.MaxValue;
                        continue;
                    }

                    var priority = searchHitPolicy.GetHitSearchedTextPriority(item.SearchableText, searchedText);
                    // int.MaxValue is the policy's no-hit value; any other priority counts as a
                    // hit.
                    item.HitsSearchCriteria = priority != int.MaxValue;
                    item.SearchPriority = priority;

                    if (item.HitsSearchCriteria)
                    {
                        hitedItems++;
                        searchResults.Add(item);
                    }
                }

                if (foldersTreeFilter != null)
                    SearchFolderRecursive(foldersTreeFilter);

                SearchResultsUpdated?.Invoke(searchResults);
            };

            timer.Start();
        }

        #region Private methods

        /// <summary>
        /// Children are searched first and every child folder is visited, so each folder's flag is
        /// refreshed. A folder is marked when any descendant folder or its own direct item hits,
        /// and that flag is returned.
        /// </summary>
        bool SearchFolderRecursive(ISearchableFolder searchableFolder)
        {
            var foundItemInChilds = false;
            foreach (var childFolder in searchableFolder.GetChildSearhableFolders())
            {
                if (SearchFolderRecursive(childFolder))
                    foundItemInChilds = true;
            }

            searchableFolder.HasSearchHitedItems = foundItemInChilds ||
                                                  searchableFolder.GetChildSearchableItems().Any(x => x.HitsSearchCriteria);
            return searchableFolder.HasSearchHitedItems;
        }
        
        #endregion
    }
}
