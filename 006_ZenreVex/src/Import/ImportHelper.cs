using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
	/// <summary>
	/// Manual import: hand histories are first stored light-parsed (light import), then
	/// statistics are built from the stored hands not yet built.
	/// </summary>
	public static class ImportHelper
	{
		/// <summary>
		/// Stores the hands of hand-history texts (a side tracker's database).
		/// </summary>
		public static void ImportLightFromHh(IEnumerable<string> hhs, CancellationToken cancellationToken,
			LightImportObserver observer, DateTime minDatePlayed)
		{
			ImportLight(hhs.Select(x => ParseLightHelper.ParseLightOrCatch(x)), cancellationToken, observer, minDatePlayed);
			Complete(cancellationToken, observer);
		}

		/// <summary>
		/// Stores the hands of hand-history files, and the summaries of tournament summary files;
		/// files already imported unchanged are skipped, the others are marked imported once read.
		/// </summary>
		public static void ImportLightFromFiles(IEnumerable<string> files, CancellationToken cancellationToken,
			LightImportObserver observer, DateTime minDatePlayed)
		{
			foreach (string file in files)
			{
				if (cancellationToken.IsCancellationRequested)
					break;

				try
				{
					if (!ImportedFilesService.IsFileImportedOrCatch(file, false))
					{
						if (TournamentSummaryParseHelper.IsTournamentSummary(FileHelper.GetJustFileName(file)))
							StoreTournamentSummary(File.ReadAllText(file), out _);
						else
							ImportLight(HandsFromFilesProvider.GetHandsLightFromFile(file), cancellationToken, observer, minDatePlayed);
						if (!cancellationToken.IsCancellationRequested)
							ImportedFilesService.MarkFileAsImported(file);
					}
				}
				catch (Exception ex)
				{
					LogSessions.Import.LogExceptionUnique("in ImportHelper.ImportLightFromFiles", ex);
				}

				observer.FilesProcessedCount++;
			}
			Complete(cancellationToken, observer);
		}

		/// <summary>
		/// Stores a tournament summary, to be built with the statistics, unless it can't be parsed
		/// (null is returned) or its tournament's summary is stored already.
		/// </summary>
		public static TournamentSummaryParseData StoreTournamentSummary(string text, out bool stored)
		{
			TournamentSummaryParseData summary = TournamentSummaryParseHelper.ParseOrCatch(text);
			stored = summary != null && !new TournamentSummaryDuplicatesService().IsImported(summary.TournamentId, summary.Room);
			if (stored)
			{
				using (var writer = new SaveTournamentSummaryCopyIn(DatabaseService.GetIntValue(DatabaseService.ImportNumberKey)))
					writer.Write(new TournamentSummarySaveData(summary, text));
				Workflow.Get<UnbuiltTournamentSummariesProvider>().IncrementSummariesCount(1);
			}
			return summary;
		}

		/// <summary>
		/// Builds statistics from the given stored hands; hands that fail are logged by
		/// BuildStatsHelper and skipped.
		/// </summary>
		public static void BuildStats(IEnumerable<Hand> hands, CancellationToken cancellationToken, BuildStatsWorkerObserver observer)
		{
			var buildStatsHelper = new BuildStatsHelper(Workflow.Get<PsdCache>());
			observer.OnStarted();
			foreach (Hand hand in hands)
			{
				if (cancellationToken.IsCancellationRequested)
					break;

				try
				{
					buildStatsHelper.HandleHand(hand);
					buildStatsHelper.HandsBuiltCount++;
				}
				catch (HandProcessingException)
				{
				}
				observer.OnItemHandled(hand);
			}

			buildStatsHelper.SaveProgress();
			Workflow.Get<PsdCache>().FlushAllItems();
			Workflow.Get<TournamentInfoRepository>().Save();

			if (cancellationToken.IsCancellationRequested)
				observer.OnStopped();
			else
				observer.OnCompleted();
		}

		/// <summary>
		/// Writes each new hand played from minDatePlayed on; hands already stored or written in this
		/// batch are counted as duplicates. The regular/fish answers of the players updated are
		/// dropped, as the auto-import does.
		/// </summary>
		private static void ImportLight(IEnumerable<HandLightParseResult> hands, CancellationToken cancellationToken,
			LightImportObserver observer, DateTime minDatePlayed)
		{
			var statsRepository = Workflow.Get<PlayersBaseStatsRepository>();
			var regHelper = Workflow.Get<IRegHelper>() as RegHelper;
			var written = new HashSet<(long, Rooms)>();
			var minHandDatePlayed = DateTime.MaxValue;
			var maxHandDatePlayed = DateTime.MinValue;
			using (var writer = new SaveHandLightServiceCopyIn(DatabaseService.GetIntValue(DatabaseService.ImportNumberKey)))
			{
				foreach (HandLightParseResult hand in hands.NotNull())
				{
					if (cancellationToken.IsCancellationRequested)
						break;
					if (hand.DatePlayed < minDatePlayed)
						continue;
					if (!written.Add((hand.GameNumber, hand.Room)) || DatabaseService.DatabaseContainsHand(hand.GameNumber, hand.Room))
					{
						observer.DuplicatesCount++;
						continue;
					}

					writer.Write(hand);
					hand.PlayersParseData.ForEach(x =>
					{
						statsRepository.UpdateBaseStats(x, hand.Room);
						regHelper?.RemoveFromCache(x.Nickname.ToNicknameRoom(hand.Room));
					});
					observer.HandsProcessedCount++;

					if (hand.DatePlayed != null && hand.DatePlayed < minHandDatePlayed)
						minHandDatePlayed = hand.DatePlayed.Value;
					if (hand.DatePlayed != null && hand.DatePlayed > maxHandDatePlayed)
						maxHandDatePlayed = hand.DatePlayed.Value;
				}
			}

			if (maxHandDatePlayed != DateTime.MinValue && DatabaseService.MaxDatePlayed < maxHandDatePlayed)
				DatabaseService.MaxDatePlayed = maxHandDatePlayed;
			if (minHandDatePlayed != DateTime.MaxValue && DatabaseService.MinDatePlayed > minHandDatePlayed)
				DatabaseService.MinDatePlayed = minHandDatePlayed;

			statsRepository.FlushChanges();
		}

		private static void Complete(CancellationToken cancellationToken, LightImportObserver observer)
		{
			if (!cancellationToken.IsCancellationRequested)
				observer.OnCompleted();
		}
	}
}
