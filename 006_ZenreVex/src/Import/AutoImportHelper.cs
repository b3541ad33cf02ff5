/*
 * Imports hand histories into the database automatically, from the configured folders, a single
 * directory or a side tracker service, and archives their source files. Folder sources pass file
 * paths to GetHandsToImportFromFile, which lazily yields light parse results. ImportNewHands takes
 * each unseen hand, writes it, updates player base stats, builds its stats and publishes an event
 * for it. The static AutoImportedHands set and IsAtLeastOneHandAutoImported flag are shared by
 * every instance, and the flag is reset whenever the auto-import config singleton changes.
 * Archiving is skipped while side tracker import is enabled and a service is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Common.CompositeEvents;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
	public class AutoImportHelper
	{
		public static HashSet<long> AutoImportedHands;
		public static bool IsAtLeastOneHandAutoImported;
		private readonly IRegHelper regHelper;
		private readonly PlayersBaseStatsRepository statsRepository;
		private readonly PsdCache psdCache;

		static AutoImportHelper()
		{
			AutoImportedHands = new HashSet<long>();
			Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigAutoImport>>()
				.Subscribe(x => IsAtLeastOneHandAutoImported = false);
		}

		/// <summary>
		/// Works with the registered reg helper and base stats repository.
		/// </summary>
		public AutoImportHelper()
		{
			regHelper = Workflow.Get<IRegHelper>();
			statsRepository = Workflow.Get<PlayersBaseStatsRepository>();
		}

		/// <summary>
		/// The chain is lazy: files are filtered by age, then read and parsed only as
		/// ImportNewHands enumerates them.
		/// </summary>
		public int ImportFreshHandsFromFolders(TimeSpan freshFilesMaxAge)
		{
			IEnumerable<string> freshFiles = GetFreshFilesToAutoImport(freshFilesMaxAge);
			IEnumerable<HandLightParseResult> handsToImport = GetHandsToImport(freshFiles);
			return ImportNewHands(handsToImport);
		}

		public int ImportNewHandsFromSideTracker()
		{
			return ImportNewHands(ConfigAutoImport.I.SideTrackerService.Value.GetNewHands()
				.Select(x => ParseLightHelper.ParseLightOrCatch(x))
				.NotNull());
		}

		public int ImportNewHands(string directory)
		{
			if (!Directory.Exists(directory))
			{
				return 0;
			}

			return ImportNewHands(GetHandsToImport(directory));
		}

		public int ImportNewHands(IEnumerable<HandLightParseResult> handsLight)
		{
			var session = new BuildStatsHelper(Workflow.Get<PsdCache>());
			int resultHandsCount = 0;
			// The current hand count is the base for new database ids and grows by one per written
			// hand. For example, with 100 hands stored, the first new hand gets id 101.
			int newNextGameId = DatabaseService.GetHandsCount();

			var minHandDatePlayed = DateTime.MaxValue;
			var maxHandDatePlayed = DateTime.MinValue;
			using (var writer = new SaveHandLightServiceCopyIn(DatabaseService.GetIntValue(DatabaseService.ImportNumberKey)))
			{
				// Duplicates are skipped twice: by game number against hands already written in
				// this process, then by game number and room against the database.
				foreach (var handLight in handsLight.NotNull().Where(x => !AutoImportedHands.Contains(x.GameNumber) && !DatabaseService.DatabaseContainsHand(x.GameNumber, x.Room)))
				{
					try
					{
						if (ApplicationHelper.IsShuttingDown)
						{
							break;
						}
						// The hand is recorded before it is written, so a hand whose later
						// processing throws is still treated as imported and is not retried.
						IsAtLeastOneHandAutoImported = true;
						AutoImportedHands.Add(handLight.GameNumber);
						writer.Write(handLight);

						// DatePlayed is nullable, and a lifted comparison with null is false, so
						// hands without a date leave the min/max range unchanged.
						if (handLight.DatePlayed < minHandDatePlayed)
						{
							minHandDatePlayed = handLight.DatePlayed ?? DateTime.Now;
						}
						if (handLight.DatePlayed > maxHandDatePlayed)
						{
							maxHandDatePlayed = handLight.DatePlayed ?? DateTime.Now;
						}

						// The id is advanced before the Hand is built, so ids stay aligned with
						// written hands even when FromHandHistory yields null.
						++newNextGameId;
						handLight.PlayersParseData.ForEach(x =>
						{
							statsRepository.UpdateBaseStats(x, handLight.Room);
							// Cache removal for the player happens only when the registered helper
							// converts to RegHelper.
							RegHelper regHelper = this.regHelper.Cast<RegHelper>();
							if (regHelper != null)
							{
								regHelper.RemoveFromCache(x.Nickname.ToNicknameRoom(handLight.Room));
							}
						});
						LogSessions.AutoImport.LogString(Level.Verbose, "Auto imported hh", handLight.HH.ToString());
						LogSessions.AutoImport.IncCounter("Autoimoprted hhs");

						Hand hand = Hand.FromHandHistory(handLight.HH, null, null, handLight.Room);
						if (hand != null)
						{
							hand.IdInDatabase = newNextGameId;

							LogSessions.AutoImport.LogMessage("Entry1 #" + hand.GameNumber);
							session.HandleHand(hand, updateCachedDatas: true, markPsdAsChangedByAutoImport: true);
							UnbuiltHandsProvider.IncreamentBuiltHandsCount(1);

							LogSessions.AutoImport.IncCounter("Autoimported hands");
							Workflow.EventAggregator.GetEvent<HandAutoImported>().Publish(hand);
							++resultHandsCount;
						}
					}
					catch (HandProcessingException)
					{
					}
					catch (HandParsingException)
					{
					}
					catch (DataFatalException)
					{
						// A DataFatalException aborts the whole import, and SaveProgress and the
						// flushes below are skipped. Processing and parsing errors drop only that
						// hand silently, and other exceptions are logged before the loop moves on.
						throw;
					}
					catch (Exception exception)
					{
						LogSessions.AutoImport.LogExceptionUnique("in AutoImportHelper.ImportNewHands()", exception);
					}
				}
			}

			// This runs after the writer has been disposed, so stats progress is saved only once
			// the copy-in is closed.
			session.SaveProgress();

			// The stored date range only ever widens: each bound moves only when the batch lies
			// outside it.
			if (maxHandDatePlayed != DateTime.MinValue && DatabaseService.MaxDatePlayed < maxHandDatePlayed)
			{
				DatabaseService.MaxDatePlayed = maxHandDatePlayed;
			}
			if (minHandDatePlayed != DateTime.MaxValue && DatabaseService.MinDatePlayed > minHandDatePlayed)
			{
				DatabaseService.MinDatePlayed = minHandDatePlayed;
			}

			statsRepository.FlushChanges();
			Workflow.Get<TournamentInfoRepository>().Save();

			return resultHandsCount;
		}

		/// <returns>null if the summary cannot be parsed</returns>
		public TournamentSummaryParseData ImportTournamentSummary(string filePath)
		{
			string handText = File.ReadAllText(filePath);

			TournamentSummaryParseData tournamentSummary = ImportHelper.StoreTournamentSummary(handText, out bool stored);
			// When nothing was stored, the parsed summary is returned without being imported or
			// announced.
			if (!stored)
			{
				return tournamentSummary;
			}

			TournamentSummariesImportHelper.ImportSingleSummary(tournamentSummary, markPsdAsChangedByAutoImport: true);
			Workflow.EventAggregator.GetEvent<TournamentSummaryAutoImported>().Publish(tournamentSummary);
			return tournamentSummary;
		}

		public void Arhive()
		{
			if (ConfigAutoImport.I.EnableImportFromSideTracker && ConfigAutoImport.I.SideTrackerService != null)
			{
				return;
			}
			if (ConfigAutoImport.I.EnableArchive)
			{
				// Distinct removes repeated folder entries. Every file in every subfolder is
				// archived, whatever its age or import state.
				ConfigAutoImport.I.AutoImportFolders.Where(Directory.Exists).Distinct().SelectMany(x => Directory.GetFiles(x, "*", SearchOption.AllDirectories))
					.ForEach(x =>
					{
						new ArchiveService().ArchiveFile(x, ConfigAutoImport.I.ArchiveDirectory, null, false);
					});
			}
		}

		public void ArchiveFile(string file, FileStream fs, bool toLog = true)
		{
			if (ConfigAutoImport.I.EnableImportFromSideTracker && ConfigAutoImport.I.SideTrackerService != null)
			{
				return;
			}
			if (ConfigAutoImport.I.EnableArchive)
			{
				new ArchiveService().ArchiveFile(file, ConfigAutoImport.I.ArchiveDirectory, fs, toLog);
			}
		}

		public IEnumerable<string> GetFilesToAutoImport()
		{
			return ConfigAutoImport.I.AutoImportFolders.Where(Directory.Exists).SelectMany(HandsFromFilesProvider.GetHhFilesExcludingTempData);
		}

		public IEnumerable<string> GetOldFilesToArchive(TimeSpan? minAge)
		{
			DateTime now = DateTime.Now;
			foreach (var file in GetFilesToAutoImport())
			{
				var lastWriteTime = new FileInfo(file).LastWriteTime;
				// A file qualifies when it is at least minAge old, and files stamped in the future
				// are excluded. A null minAge returns every file.
				if (minAge == null || (now - lastWriteTime >= minAge && lastWriteTime <= now))
				{
					yield return file;
				}
			}
		}

		public IEnumerable<string> GetFreshFilesToAutoImport(TimeSpan? maxPeriod)
		{
			DateTime now = DateTime.Now;
			foreach (var file in GetFilesToAutoImport())
			{
				DateTime lastWriteTime = new FileInfo(file).LastWriteTime;
				// For example, with maxPeriod of 10 minutes, a file written 3 minutes ago is
				// yielded and one written 15 minutes ago is not. A null maxPeriod returns every
				// file.
				if (maxPeriod == null || (now - lastWriteTime < maxPeriod && lastWriteTime <= now))
				{
					yield return file;
				}
			}
		}

		private IEnumerable<HandLightParseResult> GetHandsToImport(string x)
		{
			return GetHandsToImport(HandsFromFilesProvider.GetHhFilesExcludingTempData(x));
		}

		public IEnumerable<HandLightParseResult> GetHandsToImport(IEnumerable<string> files)
		{
			return files.SelectMany(GetHandsToImportFromFile);
		}

		public IEnumerable<HandLightParseResult> GetHandsToImportFromFile(string file)
		{
			if (IsFileContainsTempData(file))
			{
				yield break;
			}
			if (ImportedFilesService.IsFileImportedOrCatch(file, true))
			{
				yield break;
			}
			var hhStrings = HandsFromFilesProvider.GetHandsLightFromFile(file);
			bool isFileImporting = false;
			// The file is marked imported only if at least one hand was yielded and the caller
			// enumerates past the last one. A shutdown break in ImportNewHands therefore leaves
			// the file unmarked for the next run.
			foreach (var hh in hhStrings)
			{
				isFileImporting = true;
				yield return hh;
			}
			if (isFileImporting)
			{
				ImportedFilesService.MarkFileAsImported(file);
			}
		}

		public static bool IsFileContainsTempData(string file)
		{
			// This is a plain substring test on a backslash-separated path segment.
			return file.Contains(@"\History\TempData\");
		}
	}
}
