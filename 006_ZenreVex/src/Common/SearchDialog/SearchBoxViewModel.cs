/*
 * Holds the bindable state of a search box, raising a property change on every set. The
 * SearchedText setter compares the previous text with the new one: going from blank to non-blank
 * starts a search, and going from non-blank to blank ends it, with the observer told in each case.
 * While a search is active, each text change is forwarded to the observer and then to
 * SearchTextChanged subscribers.
 */
using System;
using Common;

namespace ZenreVex.Common.SearchDialog
{
    public class SearchBoxViewModel : ObservableObject
    {
        /// <summary>
        /// Every notification calls this directly, so it must be non-null.
        /// </summary>
        private readonly ISearchBoxObserver visitor;
        private string watermark;
        private bool isSearching;
        /// <summary>
        /// Backs SearchedText; the setter reads it before assigning, so the checks below see the
        /// previous value.
        /// </summary>
        private string searhedText;
        public event Action<string> SearchTextChanged;

        public SearchBoxViewModel(ISearchBoxObserver visitor)
        {
            this.visitor = visitor;
        }

        public string Watermark
        {
            get => watermark;
            set
            {
                watermark = value;
                RaisePropertyChanged(nameof(Watermark));
            }
        }

        public bool IsSearching
        {
            get => isSearching;
            set
            {
                isSearching = value;
                RaisePropertyChanged(nameof(IsSearching));
            }
        }

        public string SearchedText
        {
            get => searhedText;
            set
            {
                //search started
                if (string.IsNullOrWhiteSpace(searhedText) && !string.IsNullOrWhiteSpace(value))
                {
                    OnSearchStarted();
                }

                //search ended
                if (!string.IsNullOrWhiteSpace(searhedText) && string.IsNullOrWhiteSpace(value))
                {
                    OnSearchEnded();
                }

                // This runs after the start and end checks. On the first non-blank value
                // IsSearching is already true, so that text is forwarded. When the text turns
                // blank IsSearching is already false, so the clearing is not forwarded.
                if (searhedText != value)
                {
                    OnSearchedTextChanged(value);
                }

                searhedText = value;
                RaisePropertyChanged(nameof(SearchedText));
            }
        }

        #region Private Methods

        private void OnSearchStarted()
        {
            visitor.OnSearchStarted();
            IsSearching = true;
        }

        private void OnSearchEnded()
        {
            visitor.OnSearchCompleted();
            IsSearching = false;
        }

        private void OnSearchedTextChanged(string searchText)
        {
            // Changes outside a search, such as one whitespace-only value replaced by another, are
            // dropped.
            if (IsSearching)
            {
                visitor.OnSearchedTextChanged(searchText);
                SearchTextChanged?.Invoke(searchText);
            }
        }

        #endregion
    }
}
