/*
 * Backs the editor for one range report. It keeps the report's settings in bindable properties and
 * saves the model whenever a setting changes. It builds the report through RangeReportBuilder,
 * which reports progress to a build observer and can be cancelled. The built result is stored
 * through IRangeResearchDbService and can be reopened from there later. SetModel copies the stored
 * report into the properties and restores the last build summary; GetModel writes the properties
 * back. Event-aggregator subscriptions rebuild the drop-down lists when the config singletons or
 * the profile and alias repositories change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.Controls.CustomControls;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Also serves as the IReportLoadingObserver passed to the database service when stored report
    /// data is read in OpenReportAsync.
    /// </summary>
    public class RangeReportViewModel : MultiEntityViewModel<RangeReport>, IReportLoadingObserver
    {
        public RangeReportViewModel(RangeReport model)
            : base(model)
        {
            // The handler is attached before the drop downs are filled. When
            // UpdateColorMarkersDropDown selects its placeholder marker, that ColorMarker change
            // already triggers SaveReport.
            PropertyChanged += HandleViewModelPropertyChange;

            // The drop downs list what the settings and repositories hold now, and follow their
            // changes.
            AvailableRooms = RoomsHelper.AllRooms;
            // The argument is ignored; UpdateGameTypes reads the ConfigGameTypes singleton
            // directly.
            UpdateGameTypes(ConfigGameTypes.I);
            UpdateColorMarkersDropDown();
            UpdatePopupProfilesDropDown();
            UpdateAliasDropDown();
            Workflow.EventAggregator.GetEvent<global::Common.CompositeEvents.SingletonChanged<ConfigGameTypes>>().Subscribe(UpdateGameTypes);
            Workflow.EventAggregator.GetEvent<global::Common.CompositeEvents.SingletonChanged<ConfigColorMarkers>>().Subscribe(UpdateColorMarkers);
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<PopupProfile>>().Subscribe(UpdateProfiles);
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<PlayerAlias>>().Subscribe(UpdateAliases);
        }

        #region Members

        /// <summary>
        /// Resolved when the instance is created; SetModel, OpenReportAsync and the popup-change
        /// handler all use it for header and data access.
        /// </summary>
        private readonly IRangeResearchDbService _rangeResearchDbService = Workflow.Get<IRangeResearchDbService>();
        /// <summary>
        /// A new source is created for each build in BuildReportAsync, and Stop cancels the latest
        /// one.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// True only while the built result is being written; CanStop returns false then, so a save
        /// in progress cannot be cancelled.
        /// </summary>
        private bool _isSavingReport;

        #endregion

        #region Lists

        private List<Rooms> _availableRooms;

        /// <summary>
        /// Raises no change notification; it is assigned once in the constructor from
        /// RoomsHelper.AllRooms.
        /// </summary>
        public List<Rooms> AvailableRooms
        {
            get { return _availableRooms; }
            set { _availableRooms = value; }
        }


        private List<PopupProfile> _availableProfiles;

        public List<PopupProfile> AvailableProfiles
        {
            get { return _availableProfiles; }
            set
            {
                _availableProfiles = value;
                RaisePropertyChanged(nameof(AvailableProfiles));
            }
        }

        private List<ColorMarker> _availableColorMarkers;

        public List<ColorMarker> AvailableColorMarkers
        {
            get { return _availableColorMarkers; }
            set
            {
                _availableColorMarkers = value;
                RaisePropertyChanged(nameof(AvailableColorMarkers));
            }
        }

        private List<GameTypeOption> _availableGameTypes;

        public List<GameTypeOption> AvailableGameTypes
        {
            get { return _availableGameTypes; }
            set
            {
                _availableGameTypes = value;
                RaisePropertyChanged(nameof(AvailableGameTypes));
            }
        }

        private List<PlayerAlias> availableAliases;

        public List<PlayerAlias> AvailableAliases
        {
            get { return availableAliases; }
            set
            {
                availableAliases = value;
                RaisePropertyChanged(nameof(AvailableAliases));
            }
        }

        /// <summary>
        /// A null selection means no alias. The alias list starts with a null entry, and GetModel
        /// stores 0 for it.
        /// </summary>
        private PlayerAlias _selectedAlias;

        public PlayerAlias SelectedAlias
        {
            get { return _selectedAlias; }
            set
            {
                _selectedAlias = value;
                RaisePropertyChanged(nameof(SelectedAlias));
            }
        }

        #endregion

        private bool _isNameInEditMode;

        public bool IsNameInEditMode
        {
            get { return _isNameInEditMode; }
            set
            {
                _isNameInEditMode = value;
                RaisePropertyChanged(nameof(IsNameInEditMode));
            }
        }

        private BaseStatsRangeViewModel _baseStatsRange;

        public BaseStatsRangeViewModel BaseStatsRange
        {
            get { return _baseStatsRange; }
            set
            {
                _baseStatsRange = value;
                RaisePropertyChanged(nameof(BaseStatsRange));
            }
        }

        private StatisticalExpressionViewModel _expression;

        public StatisticalExpressionViewModel Expression
        {
            get { return _expression; }
            set
            {
                _expression = value;
                RaisePropertyChanged(nameof(Expression));
            }
        }

        private bool _isFish;

        public bool IsFish
        {
            get { return _isFish; }
            set
            {
                _isFish = value;
                RaisePropertyChanged(nameof(IsFish));
            }
        }

        private bool _isReg;

        public bool IsReg
        {
            get { return _isReg; }
            set
            {
                _isReg = value;
                RaisePropertyChanged(nameof(IsReg));
            }
        }

        private ColorMarker _colorMarker;

        public ColorMarker ColorMarker
        {
            get { return _colorMarker; }
            set
            {
                _colorMarker = value;
                RaisePropertyChanged(nameof(ColorMarker));
            }
        }


        private GameTypeOption _gameType;

        public GameTypeOption GameType
        {
            get { return _gameType; }
            set
            {
                _gameType = value;
                RaisePropertyChanged(nameof(GameType));
            }
        }

        private ProgressViewModel _buildProgress;

        public ProgressViewModel BuildProgress
        {
            get { return _buildProgress; }
            set
            {
                _buildProgress = value;
                RaisePropertyChanged(nameof(BuildProgress));
            }
        }

        private bool _hasReportResult;

        public bool HasReportResult
        {
            get { return _hasReportResult; }
            set
            {
                _hasReportResult = value;
                RaisePropertyChanged(nameof(HasReportResult));
            }
        }

        private string _buildProgressResult;

        public string BuildProgressResult
        {
            get { return _buildProgressResult; }
            set
            {
                _buildProgressResult = value;
                RaisePropertyChanged(nameof(BuildProgressResult));
            }
        }

        private PopupProfile _popupProfile;

        public PopupProfile PopupProfile
        {
            get { return _popupProfile; }
            set
            {
                _popupProfile = value;
                RaisePropertyChanged(nameof(PopupProfile));
            }
        }


        private Rooms _room;

        public Rooms Room
        {
            get { return _room; }
            set
            {
                _room = value;
                RaisePropertyChanged(nameof(Room));
            }
        }

        private bool _isOpeningReport;

        public bool IsOpeningReport
        {
            get { return _isOpeningReport; }
            set
            {
                _isOpeningReport = value;
                RaisePropertyChanged(nameof(IsOpeningReport));
            }
        }

        private double loadReportProgressPercents;

        public double LoadReportProgressPercents
        {
            get { return loadReportProgressPercents; }
            set
            {
                loadReportProgressPercents = value;
                RaisePropertyChanged(nameof(LoadReportProgressPercents));
            }
        }

        private RangeReportResultViewModel _result;

        public RangeReportResultViewModel Result
        {
            get { return _result; }
            set
            {
                _result = value;
                RaisePropertyChanged(nameof(Result));
            }
        }

        private bool isReportTabSelected;

        public bool IsReportTabSelected
        {
            get { return isReportTabSelected; }
            set
            {
                isReportTabSelected = value;
                RaisePropertyChanged(nameof(IsReportTabSelected));
            }
        }

        private CustomFilterDialogViewModel _customFilterDialog;

        public CustomFilterDialogViewModel CustomFilterDialog
        {
            get { return _customFilterDialog; }
            set
            {
                _customFilterDialog = value;
                RaisePropertyChanged(nameof(CustomFilterDialog));
            }
        }

        private CustomPopupDialogViewModel _customPopupDialog;

        public CustomPopupDialogViewModel CustomPopupDialog
        {
            get { return _customPopupDialog; }
            set
            {
                _customPopupDialog = value;
                RaisePropertyChanged(nameof(CustomPopupDialog));
            }
        }

        /// <summary>
        /// Lets a report be built on a database with no built hands when a custom popup or custom
        /// filter is chosen. It reads the dialogs that SetModel creates.
        /// </summary>
        public bool ContainsStatsToBuild => CustomPopupDialog.Entity != null || CustomFilterDialog.Entity != null;

        private bool isCustomPopupDialogAvailable;

        public bool IsCustomPopupDialogAvailable
        {
            get { return isCustomPopupDialogAvailable; }
            set
            {
                isCustomPopupDialogAvailable = value;
                RaisePropertyChanged(nameof(IsCustomPopupDialogAvailable));
            }
        }

        private bool isCustomFilterDialogAvailable;

        public bool IsCustomFilterDialogAvailable
        {
            get { return isCustomFilterDialogAvailable; }
            set
            {
                isCustomFilterDialogAvailable = value;
                RaisePropertyChanged(nameof(IsCustomFilterDialogAvailable));
            }
        }

        #region Commands

        /// <summary>
        /// Each read returns a new RelayCommand. The InvalidateRequerySuggested calls in
        /// BuildReportAsync ask WPF to re-evaluate these can-execute checks as the build starts and
        /// ends.
        /// </summary>
        public ICommand BuildReportCommand => new RelayCommand(BuildReport, CanBuildReport);

        public ICommand RebuildReportCommand => new RelayCommand(RebuildReport, CanRebuildReport);

        public ICommand StopCommand => new RelayCommand(Stop, CanStop);

        /// <summary>
        /// Deletes the stored result off the UI thread before saving and rebuilding, so the rebuilt
        /// result replaces the old one rather than sitting beside it.
        /// </summary>
        private async void RebuildReport()
        {
            if (!CheckBeforeBuildingReport())
                return;

            await Task.Factory.StartNew(() => Workflow.Get<IRangeResearchDbService>().DeleteReport(Model.Id));

            // The current view state is saved first, and the saved report is what the builder runs
            // on.
            await BuildReportAsync(MultyEntityExtensions.SaveEntity(GetModel()));
        }

        private async void BuildReport()
        {
            if (!CheckBeforeBuildingReport())
                return;

            await BuildReportAsync(MultyEntityExtensions.SaveEntity(GetModel()));
        }

        /// <summary>
        /// Clears the old summary, builds with a progress observer sized by the total player count,
        /// and stores a result whose header takes its counters from the observer. It then publishes
        /// the summary text and a new selected result view model.
        /// </summary>
        private async Task BuildReportAsync(RangeReport report)
        {
            RangeReportResult reportResult;

            BuildProgressResult = null;
            HasReportResult = false;

            int playersCount = Workflow.Get<PlayersRepository>().PlayersCount;
            // The repository's player count gives the observer its total, which the progress view
            // model displays against.
            var observer = new RangeReportBuildObserver(playersCount);

            BuildProgress = new ProgressViewModel(observer);

            var reportBuilder = new RangeReportBuilder(observer);

            // BuildProgress has just been replaced, so Build, Rebuild and Stop are re-checked
            // against the new progress state.
            CommandManager.InvalidateRequerySuggested();

            _cancellationTokenSource = new CancellationTokenSource();
            RangeReportResultData data = await reportBuilder.BuildReportAsync(report, _cancellationTokenSource.Token);

            // Header counters are read from the observer after the build completes, and
            // DateTime.Now becomes the build date that SetModel later shows.
            reportResult = new RangeReportResult
            {
                Data = data,
                Header = new RangeReportResultHeader(report, data.PlayersFound, observer.PlayersProcessedWhileFinding, observer.LoadedPlayers, observer.HandsProcessed, DateTime.Now)
            };

            observer.OnSavingStarted();

            // The flag brackets only the background save, and during that time CanStop returns
            // false.
            _isSavingReport = true;

            await Task.Factory.StartNew(() => Workflow.Get<IRangeResearchDbService>().SaveReport(reportResult));

            _isSavingReport = false;

            observer.OnSavingCompleted();

            // A build that produced no data leaves HasReportResult false, so Build stays available
            // instead of Rebuild.
            HasReportResult = reportResult.Data != null;

            // A standard report shows loaded over processed players plus elapsed time, e.g.
            // "120/5000 … , 00:03:12". The escaped colons are needed by the custom TimeSpan
            // format. Custom filter or popup reports show found players and processed hands
            // instead.
            BuildProgressResult = !report.IsCustomFilterReport && !report.IsCustomPopupReport ?
                $"{observer.LoadedPlayers}/{observer.PlayersProcessedWhileFinding} {Properties.RangeResearch.PlayersFound}, {observer.ElapsedTime.ToString(@"hh\:mm\:ss")}" :
                $"{observer.FoundPlayers} {Properties.RangeResearch.PlayersFound}, {observer.HandsProcessed} {Properties.RangeResearch.HandsProcessed}";

            CommandManager.InvalidateRequerySuggested();

            Result = new RangeReportResultViewModel(reportResult);

            Result.IsSelected = true;
        }

        /// <summary>
        /// Opens the saved result of the report: its stored data are read and shown as a build's
        /// result is. A result that is shown and still loaded is kept.
        /// </summary>
        public async Task OpenReportAsync()
        {
            // Returns early while an open is already running, or when the shown result is still
            // loaded. The popup-change handler in SetModel clears IsLoaded to force a reload here.
            if (IsOpeningReport || Result?.IsLoaded == true)
                return;
            // The header is read on the calling thread; no stored header means there is nothing to
            // open.
            RangeReportResultHeader header = _rangeResearchDbService.GetReportHeader(Model.Id);
            if (header == null)
                return;

            IsOpeningReport = true;
            // Data is read on a background task, keyed by the game type stored in the header. This
            // instance is passed as the loading observer.
            RangeReportResultData data = await Task.Factory.StartNew(() => _rangeResearchDbService.GetReportData(Model.Id, header.Report.GameTypeOptionId, this));
            IsOpeningReport = false;

            HasReportResult = data != null;
            Result = new RangeReportResultViewModel(new RangeReportResult { Header = header, Data = data });
            Result.IsSelected = true;
        }

        /// <summary>
        /// Copies every current setting into the model through GetModel and persists it. Property
        /// handlers and dialog selection changes all call it.
        /// </summary>
        public void SaveReport()
        {
            MultyEntityExtensions.SaveEntity(GetModel());
        }

        private bool CanPerformBuilding()
        {
            // A game type is required because GetModel dereferences GameType.Id.
            return GameType != null;
        }

        private bool CanBuildReport()
        {
            // Build and Rebuild split on HasReportResult: Build needs no stored result, Rebuild
            // needs one, and neither is allowed while a build is working.
            return (BuildProgress == null || !BuildProgress.IsWorking) && !HasReportResult && CanPerformBuilding();
        }

        private bool CanRebuildReport()
        {
            return HasReportResult && CanPerformBuilding() && (BuildProgress == null || !BuildProgress.IsWorking);
        }

        private void Stop()
        {
            _cancellationTokenSource.Cancel();
        }

        private bool CanStop()
        {
            // A null BuildProgress (no build started yet) counts as not working.
            return (BuildProgress?.IsWorking ?? false) && !_isSavingReport;
        }

        private bool HasBuiltHands()
        {
            return DatabaseService.GetBuiltHandsCount() > 0;
        }

        /// <summary>
        /// Blocks a build with a message in two cases: the database has no built hands and no
        /// custom popup or filter is chosen, or a non-blank expression fails verification.
        /// </summary>
        private bool CheckBeforeBuildingReport()
        {
            if (!HasBuiltHands() && !ContainsStatsToBuild)
            {
                Workflow.Get<IMessageDialogService>().ShowOkDialog(Properties.RangeResearch.EmptyDatabaseMsg);
                return false;
            }

            if (!String.IsNullOrWhiteSpace(Expression.Value) && !Expression.IsVerified)
            {
                // An unverified expression gets one verification attempt before the build is
                // refused. A blank or whitespace-only expression skips this check.
                Expression.VerifyCommand.Execute(null);

                if (!Expression.IsVerified)
                {
                    Workflow.Get<IMessageDialogService>().ShowOkDialog(Properties.RangeResearch.VerifyExpressoinMsg);
                    return false;
                }
            }

            return true;
        }

        #region Events

        public void OnPlayerDataLoaded()
        {
        }

        #region Drop Downs

        /// <summary>
        /// Handlers for the subscribed events; each one ignores its payload and rebuilds the list
        /// from the current source.
        /// </summary>
        private void UpdateColorMarkers(ConfigColorMarkers config)
        {
            UpdateColorMarkersDropDown();
        }

        private void UpdateGameTypes(ConfigGameTypes gameTypes)
        {
            AvailableGameTypes = ConfigGameTypes.I.GameTypes;
        }

        private void UpdateProfiles(PopupProfile profile = null)
        {
            UpdatePopupProfilesDropDown();
        }

        private void UpdateAliases(PlayerAlias alias)
        {
            UpdateAliasDropDown();
        }

        private void UpdateColorMarkersDropDown()
        {
            // ToList copies the configured markers, so the inserted placeholder does not change
            // the config's own list.
            AvailableColorMarkers = ConfigColorMarkers.I.ColorMarkers.ToList();
            // The placeholder with a null Color stands for no marker; GetModel turns it into
            // Guid.Empty.
            AvailableColorMarkers.Insert(0, new ColorMarker()
            {
                Color = null,
            });

            // An existing selection is kept across refreshes; otherwise the placeholder is
            // selected.
            ColorMarker = ColorMarker ?? AvailableColorMarkers.First();
        }

        private void UpdatePopupProfilesDropDown()
        {
            AvailableProfiles = Workflow.Get<Repository<PopupProfile>>().ListObjects;
        }

        private void UpdateAliasDropDown()
        {
            // The leading null entry provides a no-alias choice in the list, and Union also drops
            // duplicate aliases.
            AvailableAliases = new List<PlayerAlias>() { null }.Union(Workflow.GetOrThrow<Repository<PlayerAlias>>().ListObjects).ToList();
        }

        #endregion Drop Downs

        #endregion

        /// <summary>
        /// Rebuilds the child view models from the model, then resolves stored ids to current
        /// config and repository objects with fallbacks. It restores the last build summary from
        /// the stored header and wires the two custom dialogs so that only one of them is active.
        /// </summary>
        public override void SetModel(RangeReport model)
        {
            base.SetModel(model);

            BaseStatsRange = new BaseStatsRangeViewModel(model.BaseStatsRange);
            // Any change inside the base stats range saves the report through
            // HandleBaseStatsPropertyChange.
            BaseStatsRange.PropertyChanged += HandleBaseStatsPropertyChange;
            Expression = new StatisticalExpressionViewModel(model.Expression)
            {
                ShouldBeBoolean = true
            };

            IsReg = model.IsReg;
            IsFish = model.IsFish;
            // An empty id, or an id no longer among the configured markers, gives a null marker.
            ColorMarker = model.ColorMarkerId != Guid.Empty ? ConfigColorMarkers.I.ColorMarkers.FirstOrDefault(x => x.Id == model.ColorMarkerId) : null;
            GameType = model.GameTypeOptionId != default ? ConfigGameTypes.I.FindGameType(model.GameTypeOptionId) : null;
            // A missing or unknown game type falls back to the first configured game type, which
            // keeps CanPerformBuilding true when any game type exists.
            GameType = GameType ?? ConfigGameTypes.I.GameTypes.FirstOrDefault();

            PopupProfile = MultyEntityExtensions.GetEntity<PopupProfile>(model.PopupProfileId) ??
                           Workflow.Get<Repository<PopupProfile>>().ListObjects.FirstOrDefault();
            // A null room becomes the enum default; GetModel maps that default back to null.
            Room = model.Room ?? default;

            RangeReportResultHeader header = _rangeResearchDbService.GetReportHeader(model.Id);
            if (header != null)
            {
                // The same summary shape as a build's, but taken from stored counters. A standard
                // report reads e.g. "40/900 … , 35/40 …" for found over processed and loaded over
                // found players.
                BuildProgressResult = header.Report.IsCustomFilterReport || header.Report.IsCustomPopupReport ?
                    $"{header.PlayersFound} {Properties.RangeResearch.PlayersFound}, {header.HandsProcessed} {Properties.RangeResearch.HandsProcessed}" :
                    $"{header.PlayersFound}/{header.PlayersProcessed} {Properties.RangeResearch.PlayersFound}, {header.PlayersLoaded}/{header.PlayersFound} {Properties.RangeResearch.PlayersLoaded}";

                // A default DateBuilt appends no build-date line.
                if (header.DateBuilt != default)
                {
                    BuildProgressResult += $"\n{Properties.RangeResearch.Built} {header.DateBuilt}";
                }
            }

            // An alias id of 0 means none, and SelectedAlias is then left unchanged.
            if (model.AliasId != 0)
                SelectedAlias = MultyEntityExtensions.GetEntity<PlayerAlias>(model.AliasId);

            CustomFilterDialog = new CustomFilterDialogViewModel(model.CustomFilter)
            {
                EntityName = PropertiesHelper<Properties.Common>.GetValue("Stat")
            };

            CustomPopupDialog = new CustomPopupDialogViewModel(model.CustomPopup);

            // Choosing a popup clears the filter. If a result is shown, the popup is also written
            // into the stored header, and the result is marked unloaded so the next
            // OpenReportAsync reloads it. Clearing the popup makes the filter dialog available
            // again.
            CustomPopupDialog.SelectedEntityChanged += (popup) =>
            {
                if (popup != null)
                {
                    CustomFilterDialog.Entity = null;

                    if (Result?.Result?.Header?.Report != null)
                    {
                        Result.Result.Header.Report.CustomPopup = popup;
                        _rangeResearchDbService.SaveReportHeader(Result.Result.Header);
                        Result.IsLoaded = false;
                    }
                }

                IsCustomFilterDialogAvailable = popup == null;
                SaveReport();
            };
            // Mirrors the popup handler: a chosen filter clears the popup and disables the popup
            // dialog. Unlike the popup handler, it does not touch the stored result.
            CustomFilterDialog.SelectedEntityChanged += (filter) =>
            {
                if (filter != null)
                    CustomPopupDialog.Entity = null;

                IsCustomPopupDialogAvailable = filter == null;
                SaveReport();
            };

            // Initial availability follows the model: a stored popup disables the filter dialog,
            // and a stored filter disables the popup dialog.
            IsCustomFilterDialogAvailable = model.CustomPopup == null;
            IsCustomPopupDialogAvailable = model.CustomFilter == null;
        }

        /// <summary>
        /// The inverse of SetModel. Placeholder or missing selections are written back as empty
        /// ids, 0 or null.
        /// </summary>
        public override RangeReport GetModel(RangeReport model)
        {
            base.GetModel(model);

            model.Expression = Expression.GetModel();
            model.BaseStatsRange = BaseStatsRange.GetModel();
            model.IsReg = IsReg;
            model.IsFish = IsFish;
            // Both a null selection and the null-Color placeholder are stored as Guid.Empty.
            model.ColorMarkerId = ColorMarker != null && ColorMarker.Color != null ? ColorMarker.Id : Guid.Empty;
            // GameType is dereferenced here, so a game type must be selected; SetModel normally
            // supplies one through its fallback.
            model.GameTypeOptionId = GameType.Id;
            model.Room = Room == default ? (Rooms?)null : Room;
            model.PopupProfileId = PopupProfile?.Id ?? 0;
            model.AliasId = SelectedAlias?.Id ?? 0;
            model.CustomFilter = CustomFilterDialog.Entity;
            model.CustomPopup = CustomPopupDialog.Entity;

            return model;
        }

        #region Other Events

        /// <summary>
        /// Persists the report as soon as one of these user settings changes. Other property
        /// changes, such as progress or result state, do not save.
        /// </summary>
        private void HandleViewModelPropertyChange(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IsFish))
            {
                SaveReport();
            }
            else if (e.PropertyName == nameof(IsReg) ||
                e.PropertyName == nameof(ColorMarker) ||
                e.PropertyName == nameof(GameType)||
                e.PropertyName == nameof(Room) ||
                e.PropertyName == nameof(SelectedAlias))
            {
                SaveReport();
            }
        }

        private void HandleBaseStatsDialogClosed(BaseStatsRangeViewModel obj)
        {
            SaveReport();
        }

        private void HandleBaseStatsPropertyChange(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SaveReport();
        }

        #endregion

        #endregion
    }
}
