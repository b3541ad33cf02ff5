/*
 * Builds imported tournament summaries through TournamentSummaryBuildHelper, either as a batch of
 * database rows or one at a time. The batch path shares one PsdForTournamentSummaryProvider across
 * all its summaries, so touched player statistics are saved once at the end. It then records the
 * last row id and the number built with UnbuiltTournamentSummariesProvider, notifies the observer,
 * and saves TournamentInfoRepository. Cancellation is checked before each summary, and whatever
 * was built before it is still recorded and saved.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess.Entities;

namespace ZenreVex.Import
{
	public class TournamentSummariesImportHelper
	{
		public static UnbuiltTournamentSummariesProvider _unbuiltSummariesProvider = Workflow.Get<UnbuiltTournamentSummariesProvider>();

		public static void ImportSummaries(IEnumerable<TournamentSummaryDbData> summaries, CancellationToken cancellationToken,
			ITournamentSummariesImportObserver observer)
		{
			LogSessions.Import.EnterMethod(nameof(ImportSummaries));

			try
			{
				PsdForTournamentSummaryProvider psdProvider = new PsdForTournamentSummaryProvider();
				Helpers.TournamentSummaryBuildHelper helper = new Helpers.TournamentSummaryBuildHelper(psdProvider);

				// When nothing is built this stays 0, which skips the id and count bookkeeping
				// below.
				int lastBuiltId = 0;
				int summariesBuilt = 0;
				Stopwatch sw = Stopwatch.StartNew();

				foreach (TournamentSummaryDbData summaryData in summaries)
				{
					if (cancellationToken.IsCancellationRequested)
					{
						LogSessions.Import.LogMessage("Tournament summaries import has been canceled.");
						break;
					}
					TournamentSummaryParseData data = summaryData.Data;
					// Batch builds pass false for markPsdAsChangedByAutoImport.
					helper.BuildTournamentSummaryOrCatch(data, false);
					if (observer != null)
						observer.OnSummaryImported();
					// The id recorded is that of the last summary enumerated, which is what
					// MarkMaxSummaryIdBuilt receives.
					lastBuiltId = summaryData.IdInDatabase;
					summariesBuilt++;
				}

				if (lastBuiltId != 0)
				{
					_unbuiltSummariesProvider.MarkMaxSummaryIdBuilt(lastBuiltId);
					_unbuiltSummariesProvider.IncrementSummariesBuiltCount(summariesBuilt);
				}

				// This runs after the loop even on cancellation, so statistics touched so far are
				// written.
				psdProvider.SaveChanges();
				if (observer != null)
					observer.OnSummariesImportCompleted();
				Workflow.Get<TournamentInfoRepository>().Save();
				sw.Stop();
				LogSessions.Import.LogMessage($"{summariesBuilt} tournament summaries built for {sw.Elapsed}");
			}
			finally
			{
				// The finally block pairs LeaveMethod with EnterMethod even if building or saving
				// throws.
				LogSessions.Import.LeaveMethod(nameof(ImportSummaries));
			}
		}

		/// <summary>
		/// Builds one summary with a fresh statistics provider, counts it as built and notifies
		/// ProcessedSummariesProvider by tournament id; no row id is marked here.
		/// </summary>
		public static void ImportSingleSummary(TournamentSummaryParseData summary, bool markPsdAsChangedByAutoImport = false)
		{
			Helpers.TournamentSummaryBuildHelper helper = new Helpers.TournamentSummaryBuildHelper(new PsdForTournamentSummaryProvider());
			helper.BuildTournamentSummaryOrCatch(summary, markPsdAsChangedByAutoImport);
			_unbuiltSummariesProvider.IncrementSummariesBuiltCount(1);
			Workflow.Get<ProcessedSummariesProvider>().HandleSummaryAutoimported(summary.TournamentId);
		}
	}
}
