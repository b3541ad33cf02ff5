/*
 * An ObservableCollection whose change notifications reach each subscriber on that subscriber's
 * own dispatcher. The event accessors keep handlers in a private delegate that is updated by
 * compare-and-swap. OnCollectionChanged walks that list: a handler whose target is a
 * DispatcherObject owned by another thread is queued on that dispatcher with a Reset argument.
 * Every other handler runs at once with the original arguments.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Common;

namespace ZenreVex.DataView
{
    public class ThreadSafeObservableCollection<T> : ObservableCollection<T>
    {
        // Backing field for CollectionChanged, so that every handler can be
        // invoked on the dispatcher it belongs to.
        private NotifyCollectionChangedEventHandler _CollectionChanged;

        /// <summary>
        /// Starts with the given items; null (no initial items) starts empty.
        /// </summary>
        public ThreadSafeObservableCollection(List<T> items) : base(items ?? new List<T>())
        {
        }

        /// <summary>
        /// Handlers are kept only in _CollectionChanged, never in the base class's event. They are
        /// reached solely through the OnCollectionChanged override below.
        /// </summary>
        public override event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add
            {
                NotifyCollectionChangedEventHandler oldHandler,
                    combinedHandler;
                // The loop retries until no other thread changed the field between the read and
                // the swap, so no concurrent subscription is lost.
                do
                {
                    oldHandler = _CollectionChanged;
                    combinedHandler =
                        (NotifyCollectionChangedEventHandler) Delegate.Combine(oldHandler, value);
                } while (Interlocked.CompareExchange(ref _CollectionChanged,
                             combinedHandler, oldHandler)
                         != oldHandler);
            }
            remove
            {
                NotifyCollectionChangedEventHandler oldHandler,
                    removedHandler;
                do
                {
                    oldHandler = _CollectionChanged;
                    removedHandler =
                        (NotifyCollectionChangedEventHandler) Delegate.Remove(oldHandler, value);
                } while (Interlocked.CompareExchange(ref _CollectionChanged, removedHandler,
                             oldHandler)
                         != oldHandler);
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // The field is copied once, so handlers added or removed during delivery don't affect
            // this round.
            var eventHandler = _CollectionChanged;

            if (eventHandler != null)
            {
                var delegates = eventHandler.GetInvocationList();

                // walk thru invocation list
                for (var i = 0; i < delegates.Length; i++)
                {
                    var handler = (NotifyCollectionChangedEventHandler) delegates[i];
                    // Handlers whose target is not a DispatcherObject, including static methods
                    // with a null Target, run synchronously on the calling thread.
                    var dispatcherObject =
                        handler.Target as
                            DispatcherObject; // handler.Target is the object on which the method delegate will be invoked

                    // if the object asociated with this handler is a DispatcherObject 
                    // the check if it requires Invoke
                    if (dispatcherObject != null)
                    {
                        var dispatcher = dispatcherObject.Dispatcher;
                        // CheckAccess is true on the dispatcher's own thread, and there the
                        // handler is called directly with the real arguments.
                        if (dispatcher != null && !dispatcher.CheckAccess())
                        {
                            // The call is queued asynchronously, so the collection may change
                            // again before it runs. Passing Reset instead of e makes the receiver
                            // re-read the whole collection rather than apply an index-based change
                            // that may be stale by then.
                            dispatcher.BeginInvoke(
                                (Action) delegate()
                                {
                                    handler(this,
                                        new NotifyCollectionChangedEventArgs(
                                            NotifyCollectionChangedAction.Reset));
                                }, DispatcherPriority.Normal);
                            // This skips the direct call below, so the handler isn't invoked a
                            // second time.
                            continue;
                        }
                    }

                    handler(this, e);
                }
            }
        }
    }
}
