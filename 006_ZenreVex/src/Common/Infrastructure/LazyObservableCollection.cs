/*
 * Fills an observable collection one item at a time, first from a list of ready values and then
 * from keys that a subclass turns into values through LoadItem on a thread-pool task. One cursor,
 * LoadedItemIndex, indexes both lists, so key loading starts at the position equal to the ready
 * list's length. Items that load as null are not added but still advance the cursor, and
 * ClearItems rewinds it to -1 so loading starts over.
 */
using Common;
using Gurock.SmartInspect;
using ZenreVex.DataView;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZenreVex.Common.Infrastructure
{
    public abstract class LazyObservableCollection<TKey, TValue>: ThreadSafeObservableCollection<TValue>
    {
        private readonly List<TKey> _keys;
        private readonly List<TValue> _initialValues;
        private readonly SessionAdvanced _logger;

        private readonly object _lockObject = new object();
        public bool BreakOnFails = true;
        public bool CancelLoadingRequested;

        private int _mLoadedItemIndex = -1;

        public abstract TValue LoadItem(TKey key);

        protected LazyObservableCollection(List<TKey> keys, List<TValue> initialValues = null,
            SessionAdvanced log = null) : base(initialValues)
        {
            _keys = keys;
            _initialValues = initialValues;
            _logger = log ?? LogSessions.Main;

            // Ready values are counted as loaded by the cursor, so the ready-value branch of
            // LoadNextAsync runs only after ClearItems resets it.
            if (initialValues != null)
                LoadedItemIndex = initialValues.Count - 1;
        }

        public int LoadedItemIndex
        {
            get { return _mLoadedItemIndex; }
            private set { _mLoadedItemIndex = value; }
        }

        public async Task<int> LoadNextAsync(int count)
        {
            var loadedCount = 0;
            var itemsLoaded = 0;
            CancelLoadingRequested = false;

            // Stops when nothing is left, count items succeeded, the flag is set between awaits,
            // or, with BreakOnFails, after 2×count attempts: count 5 with six failures among ten
            // attempts returns 4.
            while (HasItemsToLoad() && loadedCount < count &&
                   (!BreakOnFails || itemsLoaded < 2 * count) && !CancelLoadingRequested)
            {
                if (await LoadNextAsync() != null)
                    ++loadedCount;

                ++itemsLoaded;
            }

            CancelLoadingRequested = false;

            return loadedCount;
        }

        public bool HasItemsToLoad()
        {
            return _initialValues != null && _initialValues.Count > LoadedItemIndex + 1 ||
                   _keys.Count > LoadedItemIndex + 1;
        }

        public async virtual Task<TValue> LoadNextAsync()
        {
            if (_initialValues != null)
            {
                if (_initialValues.Count > LoadedItemIndex + 1)
                {
                    var value = _initialValues[LoadedItemIndex + 1];
                    if (value != null)
                        Add(value);
                    ++LoadedItemIndex;

                    return value;
                }
            }

            if (_keys.Count > LoadedItemIndex + 1)
            {
                // LoadNext reads the cursor on the worker thread; the result is added and the
                // cursor advanced after the await.
                var loadNext = await Task<TValue>.Factory.StartNew(LoadNext);
                if (loadNext != null)
                    Add(loadNext);
                ++LoadedItemIndex;
                return loadNext;
            }

            return default(TValue);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            LoadedItemIndex = -1;
        }

        /// <summary>
        /// Any exception from LoadItem is logged as a warning and becomes default, which the caller
        /// counts as a failed load.
        /// </summary>
        private TValue LoadNext()
        {
            try
            {
                return LoadItem(_keys[LoadedItemIndex + 1]);
            }
            catch (Exception e)
            {
                _logger?.LogExceptionUnique($"in {GetType().Name}.LoadNextAsync", e, GetType().Name, Level.Warning);

                return default(TValue);
            }
        }
    }
}
