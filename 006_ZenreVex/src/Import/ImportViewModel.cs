/*
 * Runs the import screen's two-stage pipeline. First, hand histories are loaded into the database
 * from a directory, from chosen files or from another tracker's database (the light import). Then
 * statistics are built from the hands not yet built, followed by any unbuilt tournament summaries.
 * Each command entry point runs the profile dialog and two consistency checks, puts a fresh
 * cancellation source into the shared static field, and awaits background tasks whose observers
 * feed ProgressViewModel instances. HandleLightImportCompletedAsync chains the light import into
 * BuildStatsAsync unless it was cancelled. ClearStats re-reads the database state, and the command
 * enable predicates read those flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Common.Extensions;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Properties;
using ZenreVex.Telemetry;

namespace ZenreVex.Import
{
	public class ImportViewModel: ObservableObject
	{
		/// <summary>
		/// Each event starts with an empty handler, so the code can raise it directly without a
		/// null check.
		/// </summary>
		public event Action FirstLightImportStarted = () => { };
		public event Action NotFirstLightImportStarted = () => { };
		public event Action BuildStatsAfterLightImportStarted = () => { };
		public event Action BuildStatsWithoutLightImportStarted = () => { };

		/// <summary>
		/// Static and shared across instances. Every command replaces it with a new source before
		/// starting, and StopCommand cancels whichever source is current. It stays null until the
		/// first run, which StopCommandEnabled checks for.
		/// </summary>
		public static CancellationTokenSource _cancellationTokenSource;

		private ProgressViewModel _buildStatsProgress;
		private ProgressViewModel _lightImportProgress;
		private bool _isStatsBuilt;
		private bool _isDatabaseEmpty;
		private bool _isImporting;
		private bool _hasBuiltStatistics;
		private bool _isImportCompleted;
		private string _lightImportProgressResult;
		private string _buildStatsProgressResult;
		private bool _isStopped;
		private bool _isLightImporting;
		private bool _isBuildingStatistics;
		private bool _allowStopCommand;
		private bool _isPerformingForeignDbAction;
		private bool _fractionallyImporting;
		private string _importPeriod;
		private List<string> _availableImportPeriods;
		private ICommand _importFromDirectoryCommand;
		private ICommand _importFromFilesCommand;
		private ICommand _buildStatsCommand;
		private ICommand _clearStatsCommand;
		private ICommand _stopCommand;

		public ProgressViewModel BuildStatsProgress
		{
			get => _buildStatsProgress;
			set
			{
				_buildStatsProgress = value;
				RaisePropertyChanged(nameof(BuildStatsProgress));
			}
		}

		public ProgressViewModel LightImportProgress
		{
			get => _lightImportProgress;
			set
			{
				_lightImportProgress = value;
				RaisePropertyChanged(nameof(LightImportProgress));
			}
		}

		public bool IsStatsBuilt
		{
			get { return _isStatsBuilt; }
			set
			{
				_isStatsBuilt = value;
				RaisePropertyChanged(nameof(IsStatsBuilt));
			}
		}

		public bool IsDatabaseEmpty
		{
			get { return _isDatabaseEmpty; }
			set
			{
				// The early return keeps repeated assignments of the same value from subscribing
				// the handlers twice.
				if (_isDatabaseEmpty == value)
					return;

				_isDatabaseEmpty = value;

				// While the database is empty, the model listens for auto-imported hands and
				// summaries so the first one can update the flags; once data exists, both
				// subscriptions are dropped.
				if (value)
				{
					Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(Handle);
					Workflow.EventAggregator.GetEvent<TournamentSummaryAutoImported>().Subscribe(Handle);
				}
				else
				{
					Workflow.EventAggregator.GetEvent<HandAutoImported>().Unsubscribe(Handle);
					Workflow.EventAggregator.GetEvent<TournamentSummaryAutoImported>().Unsubscribe(Handle);
				}
				RaisePropertyChanged(nameof(IsDatabaseEmpty));
			}
		}

		/// <summary>
		/// An auto-imported hand means the database now has data. Setting IsDatabaseEmpty to false
		/// here also unsubscribes both handlers through its setter.
		/// </summary>
		private void Handle(Hand hand)
		{
			IsDatabaseEmpty = false;
			HasBuiltStatistics = true;
		}

		private void Handle(TournamentSummaryParseData obj)
		{
			IsDatabaseEmpty = false;
			HasBuiltStatistics = true;
		}

		public bool IsImporting
		{
			get => _isImporting;
			set
			{
				_isImporting = value;
				RaisePropertyChanged(nameof(IsImporting));
			}
		}

		public bool HasBuiltStatistics
		{
			get { return _hasBuiltStatistics; }
			set
			{
				_hasBuiltStatistics = value;
				RaisePropertyChanged(nameof(HasBuiltStatistics));
			}
		}

		public bool IsImportCompleted
		{
			get { return _isImportCompleted; }
			set
			{
				_isImportCompleted = value;
				RaisePropertyChanged(nameof(IsImportCompleted));
			}
		}

		public string LightImportProgressResult
		{
			get { return _lightImportProgressResult; }
			set
			{
				_lightImportProgressResult = value;
				RaisePropertyChanged(nameof(LightImportProgressResult));
			}
		}

		public string BuildStatsProgressResult
		{
			get { return _buildStatsProgressResult; }
			set
			{
				_buildStatsProgressResult = value;
				RaisePropertyChanged(nameof(BuildStatsProgressResult));
			}
		}

		public bool IsStopped
		{
			get { return _isStopped; }
			set
			{
				_isStopped = value;
				RaisePropertyChanged(nameof(IsStopped));
			}
		}

		public bool IsLightImporting
		{
			get { return _isLightImporting; }
			set
			{
				_isLightImporting = value;
				RaisePropertyChanged(nameof(IsLightImporting));
			}
		}

		public bool IsBuildingStatistics
		{
			get { return _isBuildingStatistics; }
			set
			{
				_isBuildingStatistics = value;
				RaisePropertyChanged(nameof(IsBuildingStatistics));
			}
		}

		public bool AllowStopCommand
		{
			get
			{
				return _allowStopCommand;
			}
			set
			{
				_allowStopCommand = value;
				RaisePropertyChanged(nameof(AllowStopCommand));
			}
		}

		public string ImportPeriod
		{
			get { return _importPeriod; }
			set
			{
				// The config is saved only on a real change and only while the fractional flag is
				// off. The list index is the months count: the all-time entry stores 0, and the
				// third-month entry stores 3.
				if (value != _importPeriod && !_fractionallyImporting)
				{
					ConfigImport.I.LastMonthsToImport = AvailableImportPeriods.IndexOf(value);
					ConfigImport.I.Save();
				}

				_importPeriod = value;
				RaisePropertyChanged(nameof(ImportPeriod));
			}
		}

		public DateTime MinDatePlayedToImport
		{
			get
			{
				// A value of 0 means all time, and DateTime.MinValue acts as no lower bound.
				// BuildStatsAsync compares against DateTime.MinValue to choose the unfiltered
				// provider calls. For example, a value of 3 gives now minus three months.
				if (ConfigImport.I.LastMonthsToImport == 0)
					return DateTime.MinValue;

				return DateTime.Now.AddMonths(-ConfigImport.I.LastMonthsToImport);
			}
		}

		public List<string> AvailableImportPeriods
		{
			get { return _availableImportPeriods; }
			set { _availableImportPeriods = value; }
		}

		private string GetImportPeriodName(int monthsCount)
		{
			// Builds the label from the localized root, a count-dependent suffix, the number, the
			// lowercased month root, and a second count-dependent suffix taken from LanguageHelper
			// for the current language.
			return string.Format("{0}{1} {2} {3}{4}",
				Properties.Common.LastRoot,
				LanguageHelper.GetNumericSuffix(monthsCount, NumericStringKeys.Last, ConfigLanguage.I.Language),
				monthsCount,
				Properties.Common.MonthRoot.ToLower(),
				LanguageHelper.GetNumericSuffix(monthsCount, NumericStringKeys.Months, ConfigLanguage.I.Language));
		}

		/// <summary>
		/// The import screen of the main window: its commands, the periods to import (all hands,
		/// then the last 1 to 12 months; the index is the months count), the saved period, and the
		/// state of the database.
		/// </summary>
		public ImportViewModel()
		{
			InitializeCommands();

			// Index 0 is the all-time entry, and indexes 1 to 12 are the month periods, so an
			// entry's position equals the months count.
			AvailableImportPeriods = new[] { Properties.Common.AllTime }
				.Concat(Enumerable.Range(1, 12).Select(GetImportPeriodName)).ToList();
			// ElementAtOrDefault yields null for a saved index outside 0 to 12, which falls back
			// to the all-time entry. The field is set directly, so the config is not saved again.
			_importPeriod = AvailableImportPeriods.ElementAtOrDefault(ConfigImport.I.LastMonthsToImport) ?? AvailableImportPeriods[0];

			// Loads the initial database flags that the command predicates depend on.
			ClearStats();
		}

		private void InitializeCommands()
		{
			ImportFromDirectoryCommand = new RelayCommand(ImportFromDirectoryExecute, ImportCommandIsEnabled);
			ImportFromFilesCommand = new RelayCommand(ImportFromFilesExecute, ImportCommandIsEnabled);

			BuildStatsCommand = new RelayCommand(BuildStatsCommandExecute, BuildStatsCommandEnabled);
			ClearStatsCommand = new RelayCommand(ClearStatsCommandExecute, ClearStatsCommandEnabled);
			// Cancels the source created by the most recent run, and is enabled only under the
			// conditions in StopCommandEnabled.
			StopCommand = new RelayCommand(() => _cancellationTokenSource.Cancel(), StopCommandEnabled);
		}

		public ICommand ImportFromDirectoryCommand
		{
			get => _importFromDirectoryCommand;
			set => _importFromDirectoryCommand = value;
		}

		public ICommand ImportFromFilesCommand
		{
			get => _importFromFilesCommand;
			set => _importFromFilesCommand = value;
		}

		/// <summary>
		/// Expression-bodied, so every read of this property creates a new RelayCommand.
		/// </summary>
		public ICommand ImportFromSideDatabaseCommand => new RelayCommand(
			ImportFromSideDatabaseExecute, ImportFromSideDatabaseEnabled);


		public ICommand BuildStatsCommand
		{
			get => _buildStatsCommand;
			set => _buildStatsCommand = value;
		}

		public ICommand ClearStatsCommand
		{
			get => _clearStatsCommand;
			set => _clearStatsCommand = value;
		}

		public ICommand StopCommand
		{
			get => _stopCommand;
			set => _stopCommand = value;
		}

		public async void ImportFromDirectoryExecute()
		{
			// The checks short-circuit in order: profile dialog, then hand history consistency
			// prompt, then players consistency prompt. Any false result aborts before the folder
			// is chosen.
			if (!ImportProfilesDialogService.ShowDialogIfRequired() || !ContinuteAfterCheckingConsistency()
			    || !ContinuteAfterCheckingPlayersConsistency())
				return;

			var dir = await Task.Factory.StartNew(() => Workflow.Get<IFileDialogs>().ChooseDirectory(null));

			// A null directory from the dialog ends the command without importing.
			if (dir == null)
				return;

			string[] files = null;
			bool continueImport = false;
			try
			{
				// While this flag is set, the import, build, clear and stop commands all report
				// disabled. The finally block resets it even if enumeration throws.
				_isPerformingForeignDbAction = true;
				files = await Task.Run(() => Directory.GetFiles(dir, @"*", SearchOption.AllDirectories));
				// The import proceeds only if at least one file has a supported format. On an
				// exception, the failure is logged and continueImport stays false, so nothing is
				// imported.
				continueImport = await Task.Run(() => files.Any(HhFileFormatHelper.HasSupportedHhFileFormat));
			}
			catch (Exception exception)
			{
				LogSessions.Import.LogException("in ImportViewModel.ImportFromDirectoryExecute", exception);
			}
			finally
			{
				_isPerformingForeignDbAction = false;
			}

			if (continueImport)
			{
				// The files already listed are passed on, so ImportAsync does not enumerate the
				// directory again.
				await ImportAsync(dir, (_cancellationTokenSource = new CancellationTokenSource()).Token,
					MinDatePlayedToImport, files);
			}
		}

		public async void ImportFromFilesExecute()
		{
			if (!ImportProfilesDialogService.ShowDialogIfRequired() || !ContinuteAfterCheckingConsistency()
			    || !ContinuteAfterCheckingPlayersConsistency())
				return;

			var files = await Task.Factory.StartNew(() => Workflow.Get<IFileDialogs>().ChooseFiles(true, null));

			if (files != null && files.Any())
			{
				// Only files with hand history extensions from the selection are imported.
				await ImportLightFromFilesAsync(files.WithHandHistoryFilesExtensions(),
					(_cancellationTokenSource = new CancellationTokenSource()).Token, MinDatePlayedToImport);
			}
		}

		public async void ImportFromSideDatabaseExecute()
		{
			if (!ImportProfilesDialogService.ShowDialogIfRequired() 
			    || !ContinuteAfterCheckingConsistency()
			    || !ContinuteAfterCheckingPlayersConsistency()) 
				return;

			// The dialog starts from the saved side server connection, or from a new empty one
			// when none is saved.
			DatabaseDialogResult databaseDialogResult =
				Workflow.Get<IDatabaseDialogService>().ShowDialog(
					ConfigAutoImport.I.SideServerConnection ?? new ServerConnection(), DatabaseTypesExtensions.AllDatabaseTypes,
					null, false, false, new DatabaseFilterImport()
					);

			if(databaseDialogResult == null)
				return;

			// Importing needs both a connection and a non-blank database name; otherwise the
			// command ends quietly.
			if (databaseDialogResult.ServerConnection != null && !string.IsNullOrWhiteSpace(databaseDialogResult.DatabaseName))
			{
				await ImportSideDatabaseAsync(databaseDialogResult.ServerConnection, databaseDialogResult.DatabaseName,
					MinDatePlayedToImport, (_cancellationTokenSource = new CancellationTokenSource()).Token);
			}
		}

		public async void BuildStatsCommandExecute()
		{
			if (!ImportProfilesDialogService.ShowDialogIfRequired() || !ContinuteAfterCheckingConsistency()
			    || !ContinuteAfterCheckingPlayersConsistency())
				return;

			BuildStatsWithoutLightImportStarted();

			await BuildStatsAsync((_cancellationTokenSource = new CancellationTokenSource()).Token, MinDatePlayedToImport);
		}

		private void ClearStatsCommandExecute()
		{
			// Only an explicit Yes clears anything. ClearStats then refreshes the flags from the
			// now-cleared database.
			if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(
				Properties.MainWindow.AreYouSureClearStats, false) == MessageBoxResult.Yes)
			{
				UnbuiltHandsProvider.ClearAllStatistics();

				ClearStats();
			}
		}

		private bool ImportFromSideDatabaseEnabled()
		{
			return !_isPerformingForeignDbAction;
		}

		private bool ImportCommandIsEnabled()
		{
			return !_isPerformingForeignDbAction;
		}

		private bool ClearStatsCommandEnabled()
		{
			// Clearing needs existing data with some built statistics and no import in progress.
			if (IsImporting || IsDatabaseEmpty || !HasBuiltStatistics)
				return false;

			return !_isPerformingForeignDbAction;
		}

		private bool BuildStatsCommandEnabled()
		{
			// Building is offered only while a non-empty database still has unbuilt hands or
			// summaries and no import is running.
			if (IsStatsBuilt || IsImporting || IsDatabaseEmpty)
				return false;

			return !_isPerformingForeignDbAction;
		}

		private bool StopCommandEnabled()
		{
			// Stop needs a running import, AllowStopCommand (turned off during the date-limited
			// count), and an existing cancellation source.
			if (IsImporting && AllowStopCommand && _cancellationTokenSource != null)
				return !_isPerformingForeignDbAction;
			return false;
		}

		private async Task ImportAsync(string directory, CancellationToken cancellationToken, DateTime minDatePlayed,
			string[] files = null)
		{
			// The chosen directory is saved before importing, so it is remembered even if the
			// import is stopped.
			ConfigImport.I.LastImportDirectory = directory;
			ConfigImport.I.Save();

			// When the filtered list is null, the provider's listing of the directory is used
			// instead.
			await ImportLightFromFilesAsync(files.WithHandHistoryFilesExtensions() ?? HandsFromFilesProvider.GetHhFiles(directory),
				cancellationToken, minDatePlayed);
		}

		private async Task ImportSideDatabaseAsync(ServerConnection sc, string databaseName, DateTime minDatePlayed,
			CancellationToken cancellationToken)
		{
			// Follows the same flow as the file import: prepare progress, get the tracker service
			// off the calling thread, record a telemetry event naming the tracker, import hands
			// played since minDatePlayed, then run the completion step.
			var lightImportObserver = new LightImportObserver();
			PrepareForLightImport(lightImportObserver);

			ISideTrackerService iSideTrackerDbService = await Task.Factory.StartNew(() => 
				SideTrackersHelper.GetSideTrackerService(sc, databaseName));

			Telemetric.Main.TrackEvent(TeleEvents.ImportFromSideDatabaseStarted,
				new Dictionary<string, string>
				{
					{ TeleProperties.SideTrackerDatabase, SideTrackersHelper.GetSideTracker(iSideTrackerDbService) }
				}, null);

			await Task.Factory.StartNew(() => ImportHelper.ImportLightFromHh(iSideTrackerDbService.GetAllHands(minDatePlayed),
				cancellationToken, lightImportObserver, minDatePlayed));

			await HandleLightImportCompletedAsync(lightImportObserver, cancellationToken, minDatePlayed);
		}

		private async Task ImportLightFromFilesAsync(IEnumerable<string> files,
			CancellationToken cancellationToken,
			DateTime minDatePlayed)
		{
			// A null sequence logs a warning and returns before any flag or progress state
			// changes.
			if (files == null)
			{
				LogSessions.Import.LogErrorUnqiue("files == null in ImportLightFromFilesAsync", null, Level.Warning);
				return;
			}

			var lightImportObserver = new LightImportObserver();
			PrepareForLightImport(lightImportObserver);

			// The sequence is enumerated once here for the count and again by
			// ImportLightFromFiles. Meanwhile, the progress bar leaves its progressless state.
			lightImportObserver.FilesToImportCount = await Task.Run(() => files.Count());
			lightImportObserver.PerformingProgresslessOperation = false;

			await Task.Factory.StartNew(() => ImportHelper.ImportLightFromFiles(files, cancellationToken,
				lightImportObserver, minDatePlayed));

			await HandleLightImportCompletedAsync(lightImportObserver, cancellationToken, minDatePlayed);
		}

		private void PrepareForLightImport(LightImportObserver lightImportObserver)
		{
			// Which of the two events is raised depends on whether the database was empty before
			// this import.
			if (IsDatabaseEmpty)
			{
				FirstLightImportStarted();
			}
			else
			{
				NotFirstLightImportStarted(); 
			}

			Workflow.EventAggregator.GetEvent<ManualImportStarted>().Publish(null);

			IsLightImporting = true;

			SetupLightImportProgress();
			LightImportProgress = new ProgressViewModel(lightImportObserver);

			lightImportObserver.OnPreviewStarted();
			lightImportObserver.PerformingProgresslessOperation = true;

			lightImportObserver.CurrentOperationDescription = Properties.MainWindow.LoadingPlayersBaseStats;
			lightImportObserver.OnOperationChanged();

			// Blocks until the players' base stats are loaded, while the observer shows a
			// progressless loading description.
			Workflow.Get<PlayersBaseStatsRepository>().WaitLoadingPlayers();

			lightImportObserver.CurrentOperationDescription = Properties.MainWindow.LoadingHandHistoriesIntoDb;
			lightImportObserver.OnOperationChanged();

			lightImportObserver.OnStarted();
		}

		public async Task BuildStatsAsync(CancellationToken cancellationToken, DateTime minDatePlayed)
		{
			Workflow.EventAggregator.GetEvent<ManualImportStarted>().Publish(null);

			SetupLightImportProgress();

			IsBuildingStatistics = true;

			IUnbuiltHandsProvider unbuiltHandsProvider = Workflow.Get<IUnbuiltHandsProvider>();
			UnbuiltTournamentSummariesProvider unbuiltTournamentSummariesProvider = Workflow.Get<UnbuiltTournamentSummariesProvider>();

			using (BuildStatsWorkerObserver observer = new BuildStatsWorkerObserver())
			{
				BuildStatsProgress = new ProgressViewModel(observer);

				// Hooked to FirstItemHandled further down. It replaces the preparing-database text
				// with the build description once processing actually begins.
				void FirstItemHandled()
				{
					observer.PerformingProgresslessOperation = false;
					observer.CurrentOperationDescription = Properties.MainWindow.BuildStatsOperationDescription;
				}

				observer.OnPreviewStarted();
				observer.PerformingProgresslessOperation = true;

				// All time uses the unfiltered count. A date-limited count disables Stop until it
				// finishes, so cancellation cannot land mid-count.
				if (minDatePlayed == DateTime.MinValue)
				{
					observer.HandsCountToImport =
						await Task.Factory.StartNew(() => unbuiltHandsProvider.GetUnbuiltHandsCount());
				}
				else
				{
					observer.CurrentOperationDescription = Properties.MainWindow.CountingHandsUpToDate;
					AllowStopCommand = false;

					observer.HandsCountToImport =
						await Task.Factory.StartNew(() => unbuiltHandsProvider.GetUnbuiltHandsCount(minDatePlayed));

					AllowStopCommand = true;
				}

				observer.PerformingProgresslessOperation = false;
				observer.CurrentOperationDescription = Properties.MainWindow.BuildStatsOperationDescription;

				// The build description is immediately overridden by the progressless preparing
				// text, which the local handler reverts when the first item is handled.
				observer.PerformingProgresslessOperation = true;
				observer.CurrentOperationDescription = Properties.MainWindow.PreparingDatabase;
				observer.FirstItemHandled += FirstItemHandled;

				await Task.Factory.StartNew(() => ImportHelper.BuildStats(
					minDatePlayed == DateTime.MinValue
						? unbuiltHandsProvider.GetUnbuiltHands()
						: unbuiltHandsProvider.GetUnbuiltHands(minDatePlayed),
					cancellationToken, observer));

				// Summaries are processed only when not cancelled and some are unbuilt. They are
				// filtered by StartDate at or after minDatePlayed unless the period is all time.
				if (!cancellationToken.IsCancellationRequested && unbuiltTournamentSummariesProvider.HasAnyUnbuiltSummaries())
				{
					observer.OnPreviewStarted();
					observer.OnStarted();
					observer.CurrentOperationDescription = Properties.MainWindow.ProcessingTournamentSummaries;

					await Task.Run(() => TournamentSummariesImportHelper.ImportSummaries(
						unbuiltTournamentSummariesProvider.GetUnbuiltSummaries()
							.Where(x => minDatePlayed == DateTime.MinValue || x.Data.StartDate >= minDatePlayed),
						cancellationToken, observer));

					observer.OnCompleted();
				}

				// Exactly one outcome flag is set; ClearStats may later reset IsImportCompleted.
				if (cancellationToken.IsCancellationRequested)
				{
					IsStopped = true;
				}
				else
				{
					IsImportCompleted = true;
				}

				// Produces, for example, the title, then "1200 hands, 350 hands per second,
				// 00:03:25", with speed rounded to zero decimals.
				BuildStatsProgressResult = string.Format("{0}: {1} {2}, {3} {4}, {5}",
					Properties.MainWindow.BuildingStatistics,
					observer.HandsProcessedCount,
					Properties.MainWindow.Hands,
					observer.Speed.Rounded(0), 
					Properties.MainWindow.HandsPerSecond,
					observer.ElapsedTime.ToString("hh\\:mm\\:ss"));
				// The summaries line is appended only when at least one summary was built.
				if(observer.TournamentSummariesBuilt > 0)
					BuildStatsProgressResult += $"\n{observer.TournamentSummariesBuilt} {Properties.MainWindow.TournamentSummariesProcessed}";
				IsBuildingStatistics = false;
				IsImporting = false;

				// Refreshes the database flags, then forces WPF to re-query every command's
				// CanExecute.
				ClearStats();
				CommandManager.InvalidateRequerySuggested();

				// The stopped notification is published on a background task that is not awaited.
				Task.Factory.StartNew(() => { Workflow.EventAggregator.GetEvent<ManualImportStopped>().Publish(null); });
			}
		}

		/// <summary>
		/// Shared by both stages. It marks an import as running and resets both outcome flags.
		/// </summary>
		private void SetupLightImportProgress()
		{ 
			IsImporting = true;
			IsStopped = false;
			IsImportCompleted = false;
		}

		private async Task HandleLightImportCompletedAsync(LightImportObserver lightImportObserver,
			CancellationToken cancellationToken, DateTime minDatePlayed)
		{
			// Records the load summary from the observer's details and elapsed time, formatted as
			// hh:mm:ss.
			LightImportProgressResult = $"{Properties.MainWindow.LoadingHandHistories}: " +
			                            $"{lightImportObserver.ProgressDetails}, " +
			                            $"{lightImportObserver.ElapsedTime:hh\\:mm\\:ss}";

			IsLightImporting = false;

			// On cancellation, the build stage is skipped. The method performs the same finishing
			// steps as the end of BuildStatsAsync and clears any previous build result.
			if (cancellationToken.IsCancellationRequested)
			{
				BuildStatsProgressResult = null;
				IsStopped = true;
				IsImporting = false;

				ClearStats();
				CommandManager.InvalidateRequerySuggested();

				Task.Factory.StartNew(() => { Workflow.EventAggregator.GetEvent<ManualImportStopped>().Publish(null); });
				return;
			}

			BuildStatsAfterLightImportStarted();

			await BuildStatsAsync(cancellationToken, minDatePlayed);
		}

		private void ClearStats()
		{
			IUnbuiltHandsProvider unbuiltHandsProvider = Workflow.Get<IUnbuiltHandsProvider>();
			UnbuiltTournamentSummariesProvider unbuiltTournamentSummariesProvider = Workflow.Get<UnbuiltTournamentSummariesProvider>();

			IsDatabaseEmpty = DatabaseService.IsDatabaseEmpty();
			// Statistics count as built only when the database has data and no hand or summary
			// remains unbuilt.
			IsStatsBuilt = !IsDatabaseEmpty 
						   && !unbuiltHandsProvider.HasUnbuiltHands()
						   && !unbuiltTournamentSummariesProvider.HasAnyUnbuiltSummaries();

			HasBuiltStatistics = unbuiltHandsProvider.HasBuiltHands() ||
			                     unbuiltTournamentSummariesProvider.HasAnyBuiltSummary();

			// The completed flag survives only if everything is built. For example, a three-month
			// build that leaves older hands unbuilt makes IsStatsBuilt false, which clears
			// IsImportCompleted.
			if (IsImportCompleted)
			{
				IsImportCompleted = IsStatsBuilt;
			}
		}

		private bool ContinuteAfterCheckingConsistency()
		{
			// Once the hand history data is marked consistent, the check passes without prompting.
			// An empty database is marked consistent as well.
			if (DatabaseService.IsHandHistoryConstistent)
				return true;

			if (DatabaseService.IsDatabaseEmpty())
			{
				DatabaseService.IsHandHistoryConstistent = true;
				return true;
			}

			// Otherwise the user is warned, and only a Yes continues.
			return Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(
				       Properties.MainWindow.LighImportConsistencyWarning, false) ==
			       MessageBoxResult.Yes;
		}

		private bool ContinuteAfterCheckingPlayersConsistency() 
		{
			if (DatabaseService.IsPlayersPdiConsistent)
				return true;

			// With no built hands, the players' data cannot conflict, so it is marked consistent
			// without a prompt.
			if (!new UnbuiltHandsProvider().HasBuiltHands())
			{
				DatabaseService.IsPlayersPdiConsistent = true;
				return true;
			}

			return Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(
				       Properties.MainWindow.BuildStatsConsistencyError, true) ==
			       MessageBoxResult.Yes;
		}
	}
}
