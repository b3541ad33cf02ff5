/*
 * Base view model that loads session view models and a summary from player statistics data,
 * exposes them for binding, and tracks load state. Load raises the empty and loading flags and
 * resets a wait handle. It then runs the subclass's GetSessions inside a task and publishes the
 * collection, a list view over it, the first item as selection, and the summary. WaitWhileLoading
 * blocks callers on that handle until a load finishes. Dispose sets and then releases the handle.
 * A private lock guards the disposed flag and every Set, Reset and Dispose call on the handle.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public abstract class SessionsViewModel<TViewModel, TSummary> : ObservableObject, ISessionsViewModel, IDisposable
    {
        protected object LockObject = new object();
        /// <summary>
        /// Guards disposed and the calls on Loaded that must not run after the event is disposed.
        /// </summary>
        private readonly object syncLock = new object();
        private bool disposed;
        /// <summary>
        /// Starts signaled, so WaitWhileLoading returns at once until a Load resets it.
        /// </summary>
        private ManualResetEvent Loaded = new ManualResetEvent(true);
        private ObservableCollection<TViewModel> sessions;
        private ListCollectionView sessionsView;
        private TViewModel selectedSession;
        private bool isEmpty;
        private bool isLoading;
        private bool isLoaded;
        private TSummary summary;
        private PlayerStatisticsData psd;
        private ReportDateRange reportDateRange;

        public ObservableCollection<TViewModel> Sessions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => sessions;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                sessions = value;
                RaisePropertyChanged(nameof(Sessions));
            }
        }

        public ListCollectionView SessionsView
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => sessionsView;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                sessionsView = value;
                RaisePropertyChanged(nameof(SessionsView));
            }
        }

        public TViewModel SelectedSession
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => selectedSession;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Compared before assigning, so PropertyChanged fires on every set but the handler
                // runs only when the selection really changes.
                var hasChanged = !Equals(selectedSession, value);
                selectedSession = value;
                RaisePropertyChanged(nameof(SelectedSession));

                if (hasChanged)
                {
                    SelectedSessionChangedHandler(value);
                }
            }
        }

        public bool IsEmpty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isEmpty;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isEmpty = value;
                RaisePropertyChanged(nameof(IsEmpty));
            }
        }

        public bool IsLoading
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isLoading;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isLoading = value;
                RaisePropertyChanged(nameof(IsLoading));
            }
        }

        public bool IsLoaded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isLoaded;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isLoaded = value;
                RaisePropertyChanged(nameof(IsLoaded));
            }
        }

        public TSummary Summary
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => summary;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                summary = value;
                RaisePropertyChanged(nameof(Summary));
            }
        }

        /// <summary>
        /// Setting this raises no change notification and starts no load; Load reads it when
        /// called.
        /// </summary>
        public PlayerStatisticsData Psd
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => psd;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => psd = value;
        }

        public ReportDateRange ReportDateRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => reportDateRange;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => reportDateRange = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WaitWhileLoading()
        {
            // A disposed handle must not be waited on, so the flag is checked under the same lock
            // Dispose uses.
            lock (syncLock)
            {
                if (disposed)
                {
                    return;
                }
            }

            // Returns immediately when no load is running, since Loaded is then signaled.
            Loaded?.WaitOne();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task Load()
        {
            LogSessions.Main.EnterMethod("LoadSessions");

            // With no data, Load leaves before touching the event or IsLoading, so IsLoaded keeps
            // its previous value.
            IsEmpty = Psd == null;
            if (IsEmpty)
            {
                LogSessions.Main.LeaveMethod("LoadSessions");
                return;
            }

            IsLoading = true;

            // Reset is skipped after Dispose because the event has been released by then.
            lock (syncLock)
            {
                if (!disposed)
                {
                    Loaded?.Reset();
                }
            }

            IsLoaded = false;

            // Captured by the lambda; GetSessions writes it inside the task and it is read after
            // the await.
            TSummary summary = default(TSummary);
            // Psd is checked again inside the task; if it became null meanwhile, items is null and
            // nothing is published.
            ObservableCollection<TViewModel> items = await Task.Factory.StartNew(() =>
                Psd == null ? null : GetSessions(Psd, out summary).ToObservableCollection());

            if (items != null)
            {
                // IsEmpty was already set false above when Psd existed, so here it only turns true
                // for an empty result.
                if (items.Count == 0)
                {
                    IsEmpty = true;
                }

                Sessions = items;
                SessionsView = new ListCollectionView(Sessions);

                // Goes through the setter, so the change handler fires for the new first item, or
                // for default when the list is empty.
                SelectedSession = Sessions.FirstOrDefault();
                Summary = summary;
            }

            // Signals the event so threads blocked in WaitWhileLoading resume, whether or not
            // items were published.
            lock (syncLock)
            {
                if (!disposed)
                {
                    Loaded?.Set();
                }
            }

            IsLoading = false;
            IsLoaded = true;

            LogSessions.Main.LeaveMethod("LoadSessions");
        }

        /// <summary>
        /// Called from inside the task Load starts, so it may run off the caller's thread; it must
        /// assign summary before returning.
        /// </summary>
        protected abstract IEnumerable<TViewModel> GetSessions(PlayerStatisticsData psd, out TSummary summary);

        /// <summary>
        /// Hook for subclasses, invoked only when SelectedSession changes to a different value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void SelectedSessionChangedHandler(TViewModel value)
        {
        }

        /// <summary>
        /// Repeated calls do nothing after the first; the event is set before disposal so any
        /// waiter is released rather than left blocked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            lock (syncLock)
            {
                if (!disposed)
                {
                    disposed = true;
                    Loaded?.Set();
                    Loaded?.Dispose();
                }
            }
        }
    }
}
