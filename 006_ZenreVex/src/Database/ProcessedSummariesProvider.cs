using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Common;
using ZenreVex.Common;
using ZenreVex.Import;

namespace ZenreVex.Database
{
    public class ProcessedSummariesProvider
    {
        private HashSet<long> _tournamentIds = new HashSet<long>();
        private readonly ManualResetEvent _canWorkWithPsdMre = new ManualResetEvent(true);

        private bool IsLoaded;
        private bool IsLoading;
        private readonly object _lockObject = new object();

        public ProcessedSummariesProvider()
        {
            // A manual import rebuilds the stats: the built summaries are dropped when it starts
            // and read again from the database once it has stopped.
            Workflow.EventAggregator.GetEvent<ManualImportStarted>().Subscribe(OnUnload);
            Workflow.EventAggregator.GetEvent<ManualImportStopped>().Subscribe(OnLoad);
        }

#if DEBUG
        [MethodImpl(MethodImplOptions.NoInlining)]
#endif
        public virtual bool IsSummaryBuilt(long tournamentId)
        {
            lock (_lockObject)
            {
                if (!IsLoaded && !IsLoading)
                    Load();

                return _tournamentIds.Contains(tournamentId);
            }
        }

#if DEBUG
        [MethodImpl(MethodImplOptions.NoInlining)]
#endif
        public void HandleSummaryAutoimported(long tournamentId)
        {
            lock (_lockObject)
            {
                _tournamentIds.Add(tournamentId);
            }
        }

#if DEBUG
        [MethodImpl(MethodImplOptions.NoInlining)]
#endif
        public void WaitUntilLoaded()
        {
            _canWorkWithPsdMre.WaitOne();
        }

#if DEBUG
        [MethodImpl(MethodImplOptions.NoInlining)]
#endif
        public void Load()
        {
            lock (_lockObject)
            {
                IsLoading = true;
                IsLoaded = false;
                LogSessions.Import.EnterMethod("ProcessedSummariesProvider.Load");
                var sw = Stopwatch.StartNew();
                _canWorkWithPsdMre.Reset();

                try
                {
                var summaryIds = QueryExtensions.ExecuteQuery(
                    $"select tournament_id from tournament_summaries where id <= {DatabaseService.GetValue(DatabaseService.MaxImportedSummaryIdKey)} or last_import_nmb = {DatabaseService.GetValue(DatabaseService.ImportNumberKey)}", 
                    dr => (long)dr[0]);
                
                _tournamentIds.UnionWith(summaryIds.ToHashSet());

                IsLoaded = true;
                }
                finally
                {
                IsLoading = false;

                _canWorkWithPsdMre.Set();
                }
                sw.Stop();
                LogSessions.Import.LeaveMethod(
                    $"ProcessedSummariesProvider.Load: loaded {_tournamentIds.Count} summaries for {sw.Elapsed}");
            }
        }

#if DEBUG
        [MethodImpl(MethodImplOptions.NoInlining)]
#endif
        private void Unload()
        {
            lock (_lockObject)
            {
                _tournamentIds.Clear();
            }
        }

#if DEBUG
        [MethodImpl(MethodImplOptions.NoInlining)]
#endif
        private void OnLoad(object obj)
        {
            Task.Run(() => Load());
        }

#if DEBUG
        [MethodImpl(MethodImplOptions.NoInlining)]
#endif
        private void OnUnload(object obj)
        {
            Unload();
        }
    }
}
