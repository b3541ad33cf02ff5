/*
 * Keeps hand histories flowing into the databases without user action. Start runs one initial
 * pass, either pulling hands from a side tracker database or reading the hand history files in the
 * configured folders. It then arms either a folder watcher with player-save and folder-rescan
 * timers, or a polling timer for the side tracker, and an archive timer in both modes. Imports,
 * archiving, folder rescans, start and stop all take the same lock, so a pass never overlaps a
 * restart. Application and manual-import events drive Start and Stop, and a saved auto-import
 * config restarts the worker if it is running.
 */
using Common;
using Common.CompositeEvents;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Import.AutoImport;
using ZenreVex.Import.Providers.HandsFromFiles;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Telemetry;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using Timer = System.Timers.Timer;

namespace ZenreVex.Import
{
	public class AutoImportWorker : Worker
	{
		/// <summary>
		/// Polls the side tracker. Only Start's side tracker branch starts it, in place of the
		/// watcher and its two timers.
		/// </summary>
		private readonly Timer _checkNewHandsTimer;

		/// <summary>
		/// Adds configured folders that exist now but were not watched at Start to the running
		/// watcher. Runs in file mode only.
		/// </summary>
		private readonly Timer _autoImportDirectoriesUpdateTimer;

		/// <summary>
		/// Imports and archives files older than the archive interval. Runs in both modes, and its
		/// period is also the age threshold for old files.
		/// </summary>
		private readonly Timer _archiveTimer;

		private readonly Timer _savePlayersTimer;

		/// <summary>
		/// Created anew on each Start in file mode and disposed on Stop.
		/// </summary>
		private FilesWatcherQueued _filesWatcher;

		private readonly AutoImportHelper _autoImportHelper;

		/// <summary>
		/// Serializes start, stop, restart and the timer and watcher work. Restart relies on this
		/// lock being re-entrant.
		/// </summary>
		private readonly object _startStopSyncObj;

		/// <summary>
		/// Static, so every instance shares one value, and it is read without taking the lock.
		/// </summary>
		private static bool _isStarted;

		private bool _isAutoimportingInitialHands;

		public static bool IsStarted
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isStarted;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				_isStarted = value;
			}
		}

		/// <summary>
		/// How often, in file mode, changed players are saved and new auto-import folders are
		/// looked for.
		/// </summary>
		private const int SavePlayersIntervalMs = 60 * 1000;
		private const int AutoImportDirectoriesUpdateIntervalMs = 60 * 1000;

		/// <summary>
		/// Starts once the application has loaded and again after a manual import; stops while a
		/// manual import runs and when the application closes. Both starts are published off the
		/// UI thread, as Start requires.
		/// </summary>
		public AutoImportWorker()
		{
			_startStopSyncObj = new object();
			_autoImportHelper = new AutoImportHelper();
			// These intervals are read once, here. Restart does not recreate the timers, so a
			// changed archive or check interval only takes effect for the watcher, which is built
			// anew at each Start.
			_checkNewHandsTimer = new Timer(ConfigAutoImport.I.MonitorNewHandsIntervalMs);
			_checkNewHandsTimer.Elapsed += OnCheckHandsTimerEllapsed;
			_archiveTimer = new Timer(ConfigAutoImport.I.ArchiveHandsIntervalMs);
			_archiveTimer.Elapsed += OnArchiveTimerEllapsed;
			_savePlayersTimer = new Timer(SavePlayersIntervalMs);
			_savePlayersTimer.Elapsed += OnSavePlayersTimerEllapsed;
			_autoImportDirectoriesUpdateTimer = new Timer(AutoImportDirectoriesUpdateIntervalMs);
			_autoImportDirectoriesUpdateTimer.Elapsed += OnAutoimportDirectoriesUpdateTimerEllapsed;

			Workflow.EventAggregator.GetEvent<ApplicationLoaded>().Subscribe(OnStartRequested);
			Workflow.EventAggregator.GetEvent<ManualImportStarted>().Subscribe(OnStopRequested);
			Workflow.EventAggregator.GetEvent<ManualImportStopped>().Subscribe(OnSecondaryStartRequested);
			Workflow.EventAggregator.GetEvent<ApplicationClosing>().Subscribe(OnSecondaryStopRequested);
			// A saved config restarts a running worker, so changes to folders, mode and watcher
			// interval take effect.
			Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigAutoImport>>().Subscribe(OnConfigAutoImportSaved);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Start()
		{
			lock (_startStopSyncObj)
			{
				LogSessions.AutoImport.EnterMethod("AutoImportWorker.Start");
				// Cleared first so that, if Start throws midway, IsStarted stays false and a
				// config save will not try to restart it.
				IsStarted = false;
				// Start blocks on repository loading and on disk and database work, so it refuses
				// an STA thread such as the UI thread.
				if (ThreadHelper.IsSTAThread())
				{
					throw new InvalidOperationException("Can't start autoimport in STA thread");
				}
				LogSessions.AutoImport.LogMessage("Auto Import started");
				LogSessions.AutoImport.LogString("ConfigAutoImport", JsonHelper.Serialize(ConfigAutoImport.I));
				// Import waits until both player repositories have finished loading.
				Workflow.Get<PlayersBaseStatsRepository>().WaitLoadingPlayers();
				Workflow.Get<PlayersRepository>().WaitUntilLoaded();
				bool onlyFreshHands = false;
				if (!ConfigAutoImport.I.EnableImportFromSideTracker)
				{
					try
					{
						// Counts hand history files recursively across existing folders, skipping
						// temp-data files. For example, three folders holding 20 files each give
						// 60, which is over 50 and switches to fresh-only mode. An
						// UnauthorizedAccessException while counting leaves onlyFreshHands false,
						// so the full import runs.
						int filesInAutoImportFolder = ConfigAutoImport.I.AutoImportFolders.Where(Directory.Exists).Sum((string x) => Directory.GetFiles(x, "*", SearchOption.AllDirectories).Count((string y) => HandHistoryFilesHelper.HasHandHistoryFileExtension(y) && !AutoImportHelper.IsFileContainsTempData(y)));
						if (filesInAutoImportFolder > 50)
						{
							LogSessions.AutoImport.LogWarning("Too many files in auto import folders. Files count = " + filesInAutoImportFolder);
							DispatcherHelper.InvokeIfNotSTA(new Action(delegate
							{
								MessageBox.Show((ConfigLanguage.I.Language == Languages.English) ? $"Too many files ({filesInAutoImportFolder} files) in auto import folders. \nPlease clear the following folders: \n{ConfigAutoImport.I.AutoImportFolders.Where((string x) => !DirectoryHelper.NotExistOrEmpty(x)).AggregateToStr("\n")}" : $"Слишком много файлов ({filesInAutoImportFolder} файлов) в папках авто импорта. \nПожалуйста, очистите следующие папки: \n{ConfigAutoImport.I.AutoImportFolders.Where((string x) => !DirectoryHelper.NotExistOrEmpty(x)).AggregateToStr("\n")}");
							}), DispatcherPriority.Normal);
							// In this mode only the files GetFreshFilesToAutoImport picks within
							// FreshHandsPeriodMin minutes are imported, and Arhive runs after the
							// loop.
							onlyFreshHands = true;
						}
					}
					catch (UnauthorizedAccessException)
					{
					}
				}
				int importedHandsCount = 0;
				// Side tracker mode needs all three: the option enabled, a database name and a
				// resolved service. Otherwise the file branch runs.
				if (ConfigAutoImport.I.EnableImportFromSideTracker && ConfigAutoImport.I.SideDatabaseName != null && ConfigAutoImport.I.SideTrackerService?.Value != null)
				{
					importedHandsCount = _autoImportHelper.ImportNewHandsFromSideTracker();
				}
				else
				{
					// Without the fresh-only limit, every hand history file under each existing
					// folder is read, temp data excluded. Files are ordered by
					// AutoImportFilesSorter before import.
					foreach (string file in (onlyFreshHands ? _autoImportHelper.GetFreshFilesToAutoImport((TimeSpan?)TimeSpan.FromMinutes(ConfigAutoImport.I.FreshHandsPeriodMin)) : ConfigAutoImport.I.AutoImportFolders.Where(Directory.Exists).SelectMany(HandsFromFilesProvider.GetHhFilesExcludingTempData)).OrderBy((string path) => path, new AutoImportFilesSorter()))
					{
						try
						{
							// The returned share mode tells whether the file could be opened while
							// refusing writers. ReadWrite means another handle may still be
							// writing it, and such a file is never archived.
							FileStream lockedFile = OpenLockedFile(file, out FileShare fileShare);
							try
							{
								if (TournamentSummaryParseHelper.IsTournamentSummary(FileHelper.GetJustFileName(file)))
								{
									TournamentSummaryParseData tournamentSummaryParseData = _autoImportHelper.ImportTournamentSummary(file);
									if (tournamentSummaryParseData != null && !onlyFreshHands)
									{
										LogSessions.AutoImport.LogMessage($"Tournament #{tournamentSummaryParseData.TournamentId} auto imported from file {file}");
									}
								}
								else
								{
									int handsCount = _autoImportHelper.ImportNewHands(_autoImportHelper.GetHandsToImportFromFile(file));
									if (!onlyFreshHands)
									{
										LogSessions.AutoImport.LogMessage($"{handsCount} hands auto imported from {file}");
									}
									importedHandsCount += handsCount;
								}
								// Archiving here happens only in fresh-only mode, with archiving
								// enabled and no writer holding the file. The open stream is
								// handed to ArchiveFile.
								if (ConfigAutoImport.I.EnableArchive && onlyFreshHands && fileShare != FileShare.ReadWrite)
								{
									_autoImportHelper.ArchiveFile(file, lockedFile, !onlyFreshHands);
								}
							}
							finally
							{
								// The stream is disposed even if import throws. The catch below
								// then logs the failure and moves on, so one bad file does not end
								// the pass.
								lockedFile?.Dispose();
							}
						}
						catch (Exception exception)
						{
							LogSessions.AutoImport.LogException($"Failed to process file \"{file}\" while starting auto import", exception);
						}
					}
				}
				if (onlyFreshHands)
				{
					_autoImportHelper.Arhive();
				}
				LogSessions.AutoImport.LogMessage($"AutoImported {importedHandsCount} fresh hands");
				// Published with the imported count before any watcher or timer is started.
				Workflow.EventAggregator.GetEvent<InitialAutoImportIterationCompleted>().Publish(importedHandsCount);
				// This is the exact negation of the side tracker test above, so each Start arms
				// exactly one of the two modes.
				if (!ConfigAutoImport.I.EnableImportFromSideTracker || ConfigAutoImport.I.SideDatabaseName == null || ConfigAutoImport.I.SideTrackerService?.Value == null)
				{
					// Only folders that exist now are watched, for .txt and .xml files. Folders
					// created later are added by the directory update timer.
					_filesWatcher = new FilesWatcherQueued(ConfigAutoImport.I.AutoImportFolders.Where(Directory.Exists), ConfigAutoImport.I.MonitorNewHandsIntervalMs, LogSessions.AutoImport, ".txt", ".xml");
					_filesWatcher.FilesChanged += OnAutoImportFilesChanged;
					_filesWatcher.Enabled = true;
					_savePlayersTimer.Start();
					_autoImportDirectoriesUpdateTimer.Start();
				}
				else
				{
					_checkNewHandsTimer.Start();
				}
				_archiveTimer.Start();
				base.Start();
				// Set true only after the timers and base.Start have run.
				IsStarted = true;
				LogSessions.AutoImport.LeaveMethod("AutoImportWorker.Start");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Stop()
		{
			LogSessions.AutoImport.EnterMethod("Stop");
			lock (_startStopSyncObj)
			{
				LogSessions.AutoImport.LogMessage("Auto import stopped");
				// Every timer is stopped whatever mode Start chose. Stopping one that never
				// started has no effect.
				_checkNewHandsTimer?.Stop();
				_filesWatcher?.Dispose();
				_autoImportDirectoriesUpdateTimer?.Stop();
				_archiveTimer?.Stop();
				_savePlayersTimer?.Stop();
				// Changes made by auto import are flushed on every stop, including application
				// closing and the start of a manual import.
				Workflow.Get<PsdCache>().FlushChangedByAutoImport();
				base.Stop();
				IsStopping = false;
				IsStarted = false;
			}
			LogSessions.AutoImport.LeaveMethod("Stop");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Restart()
		{
			LogSessions.AutoImport.EnterMethod("Restart");
			// Stop and Start take this lock again. A C# lock is re-entrant on the owning thread,
			// so there is no deadlock, and no import can slip in between them.
			lock (_startStopSyncObj)
			{
				Stop();
				Start();
			}
			LogSessions.AutoImport.LeaveMethod("Restart");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAutoImportFilesChanged(List<string> files)
		{
			// Checked before and after the lock, because a callback may wait on the lock while
			// shutdown begins.
			if (ApplicationHelper.IsShuttingDown)
			{
				return;
			}
			LogSessions.AutoImport.EnterMethod("OnAutoImportFilesChanged");
			lock (_startStopSyncObj)
			{
				if (ApplicationHelper.IsShuttingDown)
				{
					return;
				}
				_isAutoimportingInitialHands = true;
				try
				{
					// Temp-data files are dropped and the rest sorted as in the initial pass. With
					// fetchFreshHands false, hand files stay in place, while tournament summaries
					// are still archived by ImportHands.
					foreach (string item in ExcludeTempFiles(files).OrderBy((string path) => path, new AutoImportFilesSorter()))
					{
						ImportHands(item, fetchFreshHands: false);
					}
				}
				finally
				{
					_isAutoimportingInitialHands = false;
				}
			}
			LogSessions.AutoImport.LeaveMethod("OnAutoImportFilesChanged");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ImportHands(string file, bool fetchFreshHands)
		{
			try
			{
				using (FileStream fileStream = OpenLockedFile(file, out FileShare fileShare))
				{
					if (TournamentSummaryParseHelper.IsTournamentSummary(FileHelper.GetJustFileName(file)))
					{
						_autoImportHelper.ImportTournamentSummary(file);
						LogSessions.AutoImport.LogMessage("Autoimported tournament summary from " + file);
						// Tournament summaries are archived after import regardless of
						// fetchFreshHands, unless shutting down or a writer holds the file.
						if (!ApplicationHelper.IsShuttingDown && fileShare != FileShare.ReadWrite)
						{
							_autoImportHelper.ArchiveFile(file, fileStream, true);
						}
					}
					else
					{
						LogSessions.AutoImport.EnterMethod($"_autoImportHelper.ImportNewHands from {file}");
						int importedCount = _autoImportHelper.ImportNewHands(_autoImportHelper.GetHandsToImportFromFile(file));
						LogSessions.AutoImport.LeaveMethod($"_autoImportHelper.ImportNewHands {importedCount} hands imported from {file}");
						// Hand files are archived only on the archive path (fetchFreshHands true),
						// and only when no stop or shutdown is pending and no writer holds the
						// file.
						if (fetchFreshHands && !StopRequested && !ApplicationHelper.IsShuttingDown && fileShare != FileShare.ReadWrite)
						{
							_autoImportHelper.ArchiveFile(file, fileStream, true);
						}
					}
				}
			}
			catch (Exception exception)
			{
				// Failures are logged per file and never escape, so one file does not stop a batch
				// or a timer callback.
				LogSessions.AutoImport.LogException($"Failed to auto import from file {file}", exception);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private FileStream OpenLockedFile(string file, out FileShare fileShare)
		{
			try
			{
				// File.Open with FileShare.Read fails with an IOException when another handle
				// already has write access. The second attempt then also shares write access.
				fileShare = FileShare.Read;
				return File.Open(file, FileMode.Open, FileAccess.Read, FileShare.Read);
			}
			catch (IOException)
			{
			}
			fileShare = FileShare.ReadWrite;
			// If this second attempt fails, the exception propagates to the caller's catch.
			return File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<string> ExcludeTempFiles(List<string> files)
		{
			// Returns a new list. The input is not changed.
			return files.Where((string x) => !AutoImportHelper.IsFileContainsTempData(x)).ToList();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CheckNewHands()
		{
			if (ApplicationHelper.IsShuttingDown)
			{
				return;
			}
			LogSessions.AutoImport.EnterMethod("OnCheckHandsTimerEllapsed");
			lock (_startStopSyncObj)
			{
				if (ApplicationHelper.IsShuttingDown)
				{
					return;
				}
				// The mode is tested again on each tick, together with StopRequested, since config
				// can change while the timer is running.
				if (!StopRequested && ConfigAutoImport.I.EnableImportFromSideTracker && ConfigAutoImport.I.SideDatabaseName != null)
				{
					ISideTrackerService sideTrackerService = ConfigAutoImport.I.SideTrackerService?.Value;
					if (sideTrackerService != null)
					{
						_autoImportHelper.ImportNewHandsFromSideTracker();
					}
				}
			}
			LogSessions.AutoImport.LeaveMethod("OnCheckHandsTimerEllapsed");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ArchiveOldFiles()
		{
			if (ApplicationHelper.IsShuttingDown || StopRequested)
			{
				return;
			}
			lock (_startStopSyncObj)
			{
				// Each file older than one archive interval goes through ImportHands with
				// fetchFreshHands true, which imports it and archives it unless a writer holds it.
				// ToList fixes the set before any file is touched.
				foreach (string file in _autoImportHelper.GetOldFilesToArchive(TimeSpan.FromMilliseconds(ConfigAutoImport.I.ArchiveHandsIntervalMs)).ToList())
				{
					ImportHands(file, fetchFreshHands: true);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SavePlayers()
		{
			LogSessions.AutoImport.EnterMethod("OnSavePlayersTimerEllapsed");
			// Takes no lock, so a flush can run alongside an import.
			if (!StopRequested)
			{
				Workflow.Get<PsdCache>().FlushChangedByAutoImport();
				Workflow.Get<TournamentInfoRepository>().Save();
			}
			LogSessions.AutoImport.LeaveMethod("OnSavePlayersTimerEllapsed");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateAutoImportDirectories()
		{
			lock (_startStopSyncObj)
			{
				if (ApplicationHelper.IsShuttingDown)
				{
					return;
				}
				// _filesWatcher is set only in file mode, and this timer is started only in that
				// mode.
				IEnumerable<string> source = ConfigAutoImport.I.AutoImportFolders.Where((string x) => Directory.Exists(x) && !_filesWatcher.IsDirectoryMonitored(x));
				foreach (string item in source)
				{
					LogSessions.AutoImport.LogMessage($"ADD NEW DIRECTORY TO MONITOR: {item}");
					_filesWatcher.AddDirectoryToMonitor(item);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnConfigAutoImportChanged()
		{
			LogSessions.AutoImport.EnterMethod("AutoImportHelper.OnConfigAutoImportChanged");
			// Only a started worker restarts. Otherwise the next Start reads the new config.
			if (IsStarted)
			{
				// Start throws on an STA thread, so on the main thread the restart moves to a pool
				// task.
				if (DispatcherHelper.IsMainThread())
				{
					Task.Factory.StartNew(Restart);
				}
				else
				{
					Restart();
				}
			}
			// Telemetry records which side tracker is in use whenever side tracker import is
			// enabled, whether or not the worker restarted.
			if (ConfigAutoImport.I.EnableImportFromSideTracker && ConfigAutoImport.I.SideTrackerService.Value != null)
			{
				Telemetric.SetContextProperty(TeleProperties.SideTrackerDatabase, SideTrackersHelper.GetSideTracker(ConfigAutoImport.I.SideTrackerService.Value));
			}
			LogSessions.AutoImport.LeaveMethod("AutoImportHelper.OnConfigAutoImportChanged");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnCheckHandsTimerEllapsed(object sender, ElapsedEventArgs e)
		{
			CheckNewHands();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnArchiveTimerEllapsed(object sender, ElapsedEventArgs e)
		{
			ArchiveOldFiles();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSavePlayersTimerEllapsed(object sender, ElapsedEventArgs e)
		{
			SavePlayers();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAutoimportDirectoriesUpdateTimerEllapsed(object sender, ElapsedEventArgs e)
		{
			UpdateAutoImportDirectories();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnStartRequested(object payload)
		{
			Start();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnStopRequested(object payload)
		{
			Stop();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSecondaryStopRequested(object payload)
		{
			Stop();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSecondaryStartRequested(object payload)
		{
			Start();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnConfigAutoImportSaved(ConfigAutoImport config)
		{
			OnConfigAutoImportChanged();
		}
	}
}
