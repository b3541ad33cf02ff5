/*
 * View model for a dialog that lets the user filter a list and pick one item. The constructor
 * copies the given items, creates a SearchController with this object as its items provider, and
 * subscribes to the search box's text changes and to the controller's result updates. Results
 * arrive as ISearchableItem and are cast back to T into SearchResults. The arrow-key handlers move
 * SelectedItem through SearchResults or Items, depending on whether a search is active, and Ok or
 * Cancel raise DialogSuccess or DialogCanceled, with DialogResult exposing the selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common.SearchDialog
{
    public class SearchInListDialogViewModel<T> : ObservableObject, ISearchableItemsProvider, IKeyUpDownObserver, IDialogViewModel<T> where T : ISearchableItem
    {
        private bool showItems;
        private SearchController searchController;
        private SearchBoxViewModel searchBox;
        private ObservableCollection<T> items;
        private ObservableCollection<T> searchResults;
        private T selectedItem;

        /// <summary>
        /// A plain flag set by the constructor. Unlike the other properties, its setter raises no
        /// PropertyChanged.
        /// </summary>
        public bool ShowItems
        {
            get
            {
                return showItems;
            }
            set
            {
                showItems = value;
            }
        }

        public SearchInListDialogViewModel(string watermark, IEnumerable<T> itemsToSeach, bool showItems = false)
        {
            ShowItems = showItems;
            Items = itemsToSeach.ToObservableCollection();
            // The controller is kept in a field as well as handed to the search box, so its
            // SearchResultsUpdated event can be subscribed below.
            SearchBox = new SearchBoxViewModel(searchController = new SearchController(this, new SearchHitPolicyWordByWord(), null, 300));
            SearchBox.SearchTextChanged += OnSearchTextChanged;
            SearchBox.Watermark = watermark;
            searchController.SearchResultsUpdated += OnSearchResultsUpdated;
        }

        public SearchBoxViewModel SearchBox
        {
            get
            {
                return searchBox;
            }
            set
            {
                searchBox = value;
                RaisePropertyChanged("SearchBox");
            }
        }

        public ObservableCollection<T> Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
                RaisePropertyChanged("Items");
            }
        }

        public ObservableCollection<T> SearchResults
        {
            get
            {
                return searchResults;
            }
            set
            {
                searchResults = value;
                RaisePropertyChanged("SearchResults");
            }
        }

        public T SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                selectedItem = value;
                RaisePropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// Moves the selection to the next item after the current one whose HitsSearchCriteria is
        /// true, in SearchResults while searching and in Items otherwise. With no selection, a
        /// selection missing from the active list, or no later hit, SelectedItem stays unchanged.
        /// Example: in [A hit, B miss, C hit] with A selected, B is skipped and C is chosen.
        /// </summary>
        public void OnKeyArrowDownDown()
        {
            ObservableCollection<T> activeList = SearchBox.IsSearching ? SearchResults : Items;
            if (SelectedItem == null)
            {
                return;
            }
            var selectedIndex = activeList.IndexOf(SelectedItem);
            if (selectedIndex == -1)
            {
                return;
            }
            for (var i = selectedIndex + 1; i < activeList.Count; i++)
            {
                var item = activeList[i];
                if (item.HitsSearchCriteria)
                {
                    SelectedItem = activeList[i];
                    return;
                }
            }
        }

        /// <summary>
        /// Mirror of OnKeyArrowDownDown that scans backwards from the item just before the
        /// selection to index 0, so the selection does not wrap past the first hit.
        /// </summary>
        public void OnKeyArrowUpDown()
        {
            ObservableCollection<T> activeList = SearchBox.IsSearching ? SearchResults : Items;
            if (SelectedItem == null)
            {
                return;
            }
            var selectedIndex = activeList.IndexOf(SelectedItem);
            if (selectedIndex == -1)
            {
                return;
            }
            for (var i = selectedIndex - 1; i >= 0; i--)
            {
                var item = activeList[i];
                if (item.HitsSearchCriteria)
                {
                    SelectedItem = activeList[i];
                    return;
                }
            }
        }

        /// <summary>
        /// Each read builds a new RelayCommand. OkCommand is enabled only while an item is
        /// selected.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand(Cancel);
            }
        }

        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand(Ok, CanOk);
            }
        }

        /// <summary>
        /// Ignores the new text and relies on the items' HitsSearchCriteria flags. If nothing is
        /// selected, or the selection no longer hits, it selects the first hitting item in Items,
        /// or the default value when none hits.
        /// </summary>
        private void OnSearchTextChanged(string a)
        {
            if (SelectedItem == null)
            {
                SelectedItem = Items.FirstOrDefault((x) => x.HitsSearchCriteria);
            } else
            {
                var t = SelectedItem;
                if (!t.HitsSearchCriteria)
                {
                    SelectedItem = Items.FirstOrDefault((x) => x.HitsSearchCriteria);
                }
            }
        }

        public event Action DialogSuccess;
        
        public event Action DialogCanceled;

        public T DialogResult
        {
            get
            {
                return SelectedItem;
            }
        }

        public IEnumerable<ISearchableItem> GetSearchableItems()
        {
            return Items.Select((x) => (ISearchableItem)x);
        }

        /// <summary>
        /// Replaces SearchResults with a new collection instead of editing it, so bindings see one
        /// SearchResults change per update.
        /// </summary>
        private void OnSearchResultsUpdated(List<ISearchableItem> a)
        {
            SearchResults = a.Select((y) => (T)y).ToObservableCollection();
        }

        private void Cancel()
        {
            DialogCanceled();
        }

        private void Ok()
        {
            DialogSuccess();
        }

        private bool CanOk()
        {
            return SelectedItem != null;
        }
    }
}
