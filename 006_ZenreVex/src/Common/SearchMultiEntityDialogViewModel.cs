/*
 * A view model for a dialog in which the user searches a list of MultiEntity items and picks one.
 * The constructor wraps each entity in a MultiEntityViewModel and hands the wrappers to a
 * SearchController through GetSearchableItems. The controller pushes its matches into
 * SearchResults, and each change to the search text re-checks the current selection. The arrow-key
 * methods step through SearchResults while a search is active and through Items otherwise,
 * skipping items whose HitsSearchCriteria is false. The OK and Cancel commands call the
 * DialogSuccess and DialogCanceled subscribers, and DialogResult unwraps the selected item's
 * model.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Common;
using ZenreVex.Common.SearchDialog;

#endregion

namespace ZenreVex.Common
{
    public class SearchMultiEntityDialogViewModel<T> : ObservableObject, ISearchableItemsProvider,
        IKeyUpDownObserver, IDialogViewModel<T> where T : MultiEntity
    {
        /// <summary>
        /// Set once, in the constructor. The ShowItems setter raises no change notification.
        /// </summary>
        private bool showItems;
        /// <summary>
        /// The full set of wrappers that the controller searches. Items starts out as this same
        /// collection instance.
        /// </summary>
        private ObservableCollection<MultiEntityViewModel<T>> itemsToSearch;
        /// <summary>
        /// Kept in a field so the constructor can subscribe to SearchResultsUpdated after passing
        /// the controller to the search box.
        /// </summary>
        private SearchController searchController;
        private SearchBoxViewModel searchBox;
        private string watermark;
        /// <summary>
        /// Backing delegates for the two events. The commands invoke these fields directly.
        /// </summary>
        private Action dialogSuccess;
        private Action dialogCanceled;

        public SearchMultiEntityDialogViewModel(IEnumerable<T> entities, string watermark, bool showItems = false)
        {
            ShowItems = showItems;
            Watermark = watermark;
            // Each entity gets exactly one wrapper. Because Items and ItemsToSearch are the same
            // collection, IndexOf finds a wrapper in either.
            ItemsToSearch = entities.Select(x => new MultiEntityViewModel<T>(x)).ToObservableCollection();
            Items = ItemsToSearch;
            // The controller pulls its items back through GetSearchableItems, so the items are set
            // first.
            SearchBox = new SearchBoxViewModel(searchController = new SearchController(this, new SearchHitPolicyWordByWord(), null, 300));
            // Each change to the search text re-checks whether the current selection still
            // matches.
            SearchBox.SearchTextChanged += OnSelectedTagChanged;
            SearchBox.Watermark = watermark;
            searchController.SearchResultsUpdated += SetSearchResults;
        }

        public bool ShowItems
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return showItems; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { showItems = value; }
        }

        public ObservableCollection<MultiEntityViewModel<T>> ItemsToSearch
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return itemsToSearch; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { itemsToSearch = value; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnSelectedTagChanged(string arg2)
        {
            if (SelectedItem == null)
                SelectedItem = Items.FirstOrDefault(a => a.HitsSearchCriteria);
            else if (SelectedItem.HitsSearchCriteria)
                return;
            else
                SelectedItem = Items.FirstOrDefault(a => a.HitsSearchCriteria);
        }

        public SearchBoxViewModel SearchBox
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return searchBox; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                searchBox = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The list shown and navigated while no search is active.
        /// </summary>
        ObservableCollection<MultiEntityViewModel<T>> items;

        public ObservableCollection<MultiEntityViewModel<T>> Items
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return items; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                items = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Null until the controller first reports results, then replaced with a new collection on
        /// every update.
        /// </summary>
        private ObservableCollection<MultiEntityViewModel<T>> searchResults;

        public ObservableCollection<MultiEntityViewModel<T>> SearchResults
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return searchResults; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                searchResults = value;
                RaisePropertyChanged();
            }
        }

        private MultiEntityViewModel<T> selectedItem;

        public MultiEntityViewModel<T> SelectedItem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return selectedItem; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                selectedItem = value;
                RaisePropertyChanged();
            }
        }

        public string Watermark
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return watermark; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { watermark = value; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IEnumerable<ISearchableItem> GetSearchableItems()
        {
            return ItemsToSearch;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OnKeyArrowDownDown()
        {
            // Nothing changes when there is no selection or the selection is not in the chosen
            // collection. Example: the collection is [A, B (no hit), C (hit)] and A is selected,
            // so the loop skips B and selects C. If no later item matches, the selection stays
            // where it is.
            var collection = SearchBox.IsSearching ? SearchResults : Items;
            if (SelectedItem != null)
            {
                int selectedIndex = collection.IndexOf(SelectedItem);
                if (selectedIndex != -1)
                {
                    int index = selectedIndex + 1;
                    for (; index < collection.Count; index++)
                    {
                        if (collection[index].HitsSearchCriteria)
                        {
                            SelectedItem = collection[index];
                            break;
                        }
                    }
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OnKeyArrowUpDown()
        {
            // Mirrors the downward move. At the first matching item, the loop finds nothing above
            // it and the selection stays unchanged.
            var collection = SearchBox.IsSearching ? SearchResults : Items;
            if (SelectedItem != null)
            {
                int selectedIndex = collection.IndexOf(SelectedItem);
                if (selectedIndex != -1)
                {
                    for (int index = selectedIndex - 1; index >= 0; index--)
                    {
                        if (collection[index].HitsSearchCriteria)
                        {
                            SelectedItem = collection[index];
                            break;
                        }
                    }
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetSearchResults(List<ISearchableItem> searchResults)
        {
            SearchResults = searchResults.Cast<MultiEntityViewModel<T>>()
                .ToObservableCollection();
        }

        public ICommand CancelCommand
        {
            // A new command is built on each read. Running it needs at least one DialogCanceled
            // subscriber, because the delegate field is invoked without a null check.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return new RelayCommand(() => dialogCanceled()); }
        }

        public ICommand OkCommand
        {
            // Can execute only while an item is selected. Running it calls the DialogSuccess
            // subscribers directly.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return new RelayCommand(() => dialogSuccess(), () => SelectedItem != null); }
        }

        /// <summary>
        /// Each add or remove reads the current delegate, builds the combined or reduced one, and
        /// stores it only if the field still holds the value that was read. Otherwise it retries,
        /// so a subscription made at the same time on another thread is not lost.
        /// </summary>
        public event Action DialogSuccess
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                Action newEvent, oldEvent;
                do
                {
                    oldEvent = dialogSuccess;
                    newEvent = oldEvent + value;
                } while (oldEvent != Interlocked.CompareExchange(ref dialogSuccess, newEvent, oldEvent));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                Action newEvent, oldEvent;
                do
                {
                    oldEvent = dialogSuccess;
                    newEvent = oldEvent - value;
                } while (oldEvent != Interlocked.CompareExchange(ref dialogSuccess, newEvent, oldEvent));
            }
        }

        /// <summary>
        /// The same compare-and-swap loop as DialogSuccess, applied to the cancel delegate.
        /// </summary>
        public event Action DialogCanceled
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                Action newEvent, oldEvent;
                do
                {
                    oldEvent = dialogCanceled;
                    newEvent = oldEvent + value;
                } while (oldEvent != Interlocked.CompareExchange(ref dialogCanceled, newEvent, oldEvent));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                Action newEvent, oldEvent;
                do
                {
                    oldEvent = dialogCanceled;
                    newEvent = oldEvent - value;
                } while (oldEvent != Interlocked.CompareExchange(ref dialogCanceled, newEvent, oldEvent));
            }
        }

        public T DialogResult
        {
            // Null when nothing is selected. Otherwise it is the model that the selected wrapper
            // returns from GetModel.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return SelectedItem?.GetModel(); }
        }
    }
}
