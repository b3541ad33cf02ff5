/*
 * Keeps an in-memory map of parsed tournament summaries, keyed by tournament id and room and
 * filled from the tournament_summaries table. It also reads a summary's raw text straight from the
 * database. FindSummary starts the load on first use, and Add puts new summaries into the same
 * map. One lock guards the map and the load flags. A manual-reset event lets callers wait for a
 * load that is already running, and LoadAsync runs the same Load on a thread-pool thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database.Interfaces;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;
using Npgsql;

namespace ZenreVex.Database.Providers
{
    public partial class TournamentSummaryRepository : ITournamentSummaryTextProvider
    {
        /// <summary>
        /// Entries are keyed by tournament id and room together, so the same id seen in two rooms
        /// gives two separate entries.
        /// </summary>
        private readonly Dictionary<TournamentKey, TournamentSummaryParseData> _sumObjects = new Dictionary<TournamentKey, TournamentSummaryParseData>();
        /// <summary>
        /// Every method that touches the map or the flags takes this lock. Monitor locks are
        /// reentrant, so FindSummary can hold it and still enter Load through LoadIfNotLoaded.
        /// </summary>
        private readonly object _sumObjectsLock = new object();
        /// <summary>
        /// Starts unsignalled. Load resets it when it begins and sets it in its finally block, so
        /// waiters wake whether the load succeeds or throws.
        /// </summary>
        private readonly ManualResetEvent _sumObjectsLoadHasCompletedEvent = new ManualResetEvent(false);

        public bool IsLoading { get; private set; }
        public bool IsLoaded { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TournamentSummaryParseData FindSummary(long tournamentId, Rooms room)
        {
            // TryGetValue leaves obj at its default when the key is absent, so a miss returns null
            // for a reference type.
            lock (_sumObjectsLock)
            {
                // The first lookup loads the whole table while holding the lock, so concurrent
                // lookups and Add calls block until that load finishes.
                LoadIfNotLoaded();
                _sumObjects.TryGetValue(new TournamentKey(tournamentId, room), out var obj);
                return obj;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(TournamentSummaryParseData data)
        {
            lock (_sumObjectsLock)
            {
                var key = new TournamentKey(data);
                // A duplicate key throws here. Load instead goes through AddIfNotExists for keys
                // that are already present.
                if (_sumObjects.ContainsKey(key))
                {
                    throw new InvalidOperationException($"Tournament summary for tournament #{data.TournamentId} has been already added to cache");
                }

                _sumObjects.Add(key, data);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task LoadAsync()
        {
            await Task.Run(() => { Load(); });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadIfNotLoaded()
        {
            // Returns at once after a completed load, waits on the event when a load is flagged as
            // running, and otherwise loads on the calling thread.
            lock (_sumObjectsLock)
            {
                if (IsLoaded)
                {
                    return;
                }

                if (IsLoading)
                {
                    WaitUntilLoaded();
                    return;
                }

                Load();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Load()
        {
            // This check runs before the lock is taken, so a finished or flagged load returns
            // without blocking.
            if (IsLoading || IsLoaded)
            {
                return;
            }

            lock (_sumObjectsLock)
            {
                LogSessions.Database.EnterMethod("TournamentSummaryRepository.Load");

                // Resetting first makes WaitUntilLoaded block for the whole of this load.
                _sumObjectsLoadHasCompletedEvent.Reset();
                IsLoading = true;
                try
                {
                    var i = 0;

                    var sw = Stopwatch.StartNew();
                    // Each row's bytea column is read as byte[] and deserialized by ProtoHelper.
                    // The key is then built from the deserialized summary itself.
                    foreach (var sum in "select data from tournament_summaries".ExecuteQuery(r => ProtoHelper.Deserialize<TournamentSummaryParseData>((byte[])r[0])))
                    {
                        // Counts every row read, including any that AddIfNotExists skips, so the
                        // logged count can be larger than the number of new entries.
                        i++;
                        _sumObjects.AddIfNotExists(new TournamentKey(sum), sum);
                    }

                    sw.Stop();
                    LogSessions.Database.LogMessage($"Loaded {i} summaries for {sw.Elapsed}.");

                    // Set only when the whole query has been read. If it throws, IsLoaded stays
                    // false and a later call loads again; entries added before the failure remain
                    // in the map.
                    IsLoaded = true;
                }
                finally
                {
                    // The flags are switched before the event is set, so anyone woken by it after
                    // a successful load sees IsLoaded already true.
                    IsLoading = false;
                    _sumObjectsLoadHasCompletedEvent.Set();
                }

                // Skipped if the load throws, because it sits after the finally block.
                LogSessions.Database.LeaveMethod("TournamentSummaryRepository.Load");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WaitUntilLoaded()
        {
            // Waits with no timeout. The event becomes signalled only once a Load has run to its
            // finally block.
            _sumObjectsLoadHasCompletedEvent.WaitOne();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string FindSummaryText(long tournamentId, Rooms room)
        {
            // Reads the database on every call rather than the cache. The room enum is written as
            // its numeric value to match the smallint room_id column.
            return $@"select summary from tournament_summaries where tournament_id = {tournamentId} and room_id = {((ushort) room)}".ExecuteString();
        }

        private partial struct TournamentKey
        {
            private Rooms Room;
            private long _tournamentId;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public TournamentKey(long tournamentId, Rooms room)
            {
                _tournamentId = tournamentId;
                Room = room;
            }
        }
    }
}
