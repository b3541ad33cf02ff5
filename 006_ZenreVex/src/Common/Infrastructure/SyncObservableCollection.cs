/*
 * Keeps a converted mirror of a source ObservableCollection by replaying each change notification
 * through Converter. It starts empty and holds only items from changes raised after construction,
 * and Converter must be assigned before the source adds, replaces or resets.
 */
using Common;
using System.Collections.Specialized;
using System.Collections.ObjectModel;

namespace ZenreVex.Common.Infrastructure
{
    public class SyncObservableCollection<TIn, TOut>
        : ObservableCollection<TOut>
    {
        private readonly ObservableCollection<TIn> _mIn;
        public IConverter<TIn, TOut> Converter;

        public SyncObservableCollection(ObservableCollection<TIn> mIn)
        {
            _mIn = mIn;
            _mIn.CollectionChanged += _mIn_CollectionChanged;
        }

        private void _mIn_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    for (var i = 0; i < e.NewItems.Count; i++)
                        Insert(e.NewStartingIndex + i, Converter.Convert((TIn) e.NewItems[i]));
                    break;

                case NotifyCollectionChangedAction.Remove:
                    // Each removal shifts later items down, so the start index is removed once per
                    // old item: removing three from index 2 calls RemoveAt(2) three times.
                    for (var i = 0; i < e.OldItems.Count; i++)
                        RemoveAt(e.OldStartingIndex);
                    break;

                case NotifyCollectionChangedAction.Replace:
                    for (var i = 0; i < e.NewItems.Count; i++)
                        this[e.NewStartingIndex + i] = Converter.Convert((TIn) e.NewItems[i]);
                    break;

                case NotifyCollectionChangedAction.Move:
                    // Only a single moved item is mirrored.
                    Move(e.OldStartingIndex, e.NewStartingIndex);
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // The mirror is rebuilt from the whole source, converting every item again.
                    Clear();
                    foreach (var item in _mIn)
                        Add(Converter.Convert(item));
                    break;
            }
        }
    }
}
