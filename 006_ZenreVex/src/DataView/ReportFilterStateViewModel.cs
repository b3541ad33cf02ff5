/*
 * Holds the report filter currently in force and keeps three things in step: the editable
 * ReportFilter view model, the FilterCells chips, and the saved state handed to the observer. That
 * filter is either a saved file filter (ActiveFileFilter) or a custom one. Applying, resetting,
 * removing a cell, loading state, picking from the last-filters dialog and file-save events all
 * end in UpdateFilter. UpdateFilter compares the new filter with a private baseline and returns
 * early when nothing differs. The flags resetRequested, silent and isPausedState each switch off
 * part of that path while one operation runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.DataView.Reports;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class ReportFilterStateViewModel : ObservableObject, IActiveReportFilterProvider
    {
        private readonly IReportFiltersStateChangedObserver reportFiltersStateChangedObserver;

        /// <summary>
        /// Created lazily in GetFiltersState; the same instance is then filled in again and handed
        /// to the observer on every change.
        /// </summary>
        private ReportFiltersStateInfo reportFiltersState;
        /// <summary>
        /// True only while ResetFilter runs, so closing the popup during a reset does not apply the
        /// editor's contents.
        /// </summary>
        private bool resetRequested;
        /// <summary>
        /// True while ApplyFilter runs; it stops the popup-close handler from re-entering
        /// ApplyFilter, and stops UpdateFilter from pushing the model back into an editor that
        /// already shows it.
        /// </summary>
        private bool silent;
        /// <summary>
        /// True while RemoveFilterCell runs, so UpdateFilter leaves FilterCells alone after the
        /// clicked cell has already been removed by hand.
        /// </summary>
        private bool isPausedState;
        /// <summary>
        /// Baseline for IsReportFilterChanged, stored as a CloneByProto result rather than the
        /// instance passed in, so later edits to that instance do not shift the baseline.
        /// </summary>
        private ReportFilter activeFilter;
        private ReportFilterFileInfo activeFileFilter;
        private ReportFilterViewModel reportFilter;
        private ObservableCollection<ReportFilterCellViewModel> filterCells;
        private ReportFilterFileDialogViewModel fileDialog;
        private ReportLastFiltersDialogViewModel lastFiltersDialog;
        private bool isPopupOpened;
        private RelayCommand<ReportFilterCellViewModel> removeFilterCellCommand;
        
        public ReportFilterStateViewModel(IReportFiltersStateChangedObserver reportFiltersStateChangedObserver)
        {
            this.reportFiltersStateChangedObserver = reportFiltersStateChangedObserver;
            FileDialog = new ReportFilterFileDialogViewModel(this);
            FileDialog.FilterSaved += OnReportFilterFileUpdated;
            FileDialog.FilterSavedAs += OnReportFilterSavedAs;
            FileDialog.FiltersLoaded += OnLastFiltersLoaded;
            LastFiltersDialog = new ReportLastFiltersDialogViewModel();
            LastFiltersDialog.FilterChosen += OnChangedByProfileManager;
            FilterCells = new ObservableCollection<ReportFilterCellViewModel>();
            RemoveFilterCellCommand = new RelayCommand<ReportFilterCellViewModel>(RemoveFilterCell);
            // Builds the editor around a new default ReportFilter, so ReportFilter is set from
            // construction on; RemoveFilterCell and GetFilterCells read it without a null check.
            UpdateReportFilter(null);
        }

        /// <summary>
        /// True both for a custom filter and for the default state with no filter at all.
        /// </summary>
        public bool IsCustomFilterSelected => ActiveFileFilter == null;

        public ReportFilterFileInfo ActiveFileFilter
        {
            get => activeFileFilter;
            set
            {
                // A repeated set with the same file info returns here and does not notify the
                // last-filters dialog.
                if (activeFileFilter == value) return;
                activeFileFilter = value;
                RaisePropertyChanged(nameof(ActiveFileFilter));
                OnActiveFileFilterChanged(value);
            }
        }

        public ReportFilterViewModel ReportFilter
        {
            get { return reportFilter; }
            set
            {
                reportFilter = value;
                RaisePropertyChanged(nameof(ReportFilter));
            }
        }

        public ObservableCollection<ReportFilterCellViewModel> FilterCells
        {
            get { return filterCells; }
            set
            {
                filterCells = value;
                RaisePropertyChanged(nameof(FilterCells));
            }
        }

        public ReportFilterFileDialogViewModel FileDialog
        {
            get { return fileDialog; }
            set
            {
                fileDialog = value;
                RaisePropertyChanged(nameof(FileDialog));
            }
        }

        public ReportLastFiltersDialogViewModel LastFiltersDialog
        {
            get { return lastFiltersDialog; }
            set
            {
                lastFiltersDialog = value;
                RaisePropertyChanged(nameof(LastFiltersDialog));
            }
        }

        public bool IsPopupOpened
        {
            get { return isPopupOpened; }
            set
            {
                // PropertyChanged is raised on every set, but the change hook runs only on a real
                // transition, so setting false twice applies at most once.
                var oldValue = isPopupOpened;
                isPopupOpened = value;
                RaisePropertyChanged(nameof(IsPopupOpened));
                if (oldValue != value)
                {
                    OnIsPopupOpenedChanged(!value, value);
                }
            }
        }

        /// <summary>
        /// A new command object is built on every read of the property.
        /// </summary>
        public ICommand ApplyFilterCommand => new RelayCommand(ApplyFilter); 

        public ICommand ResetFilterCommand => new RelayCommand(ResetFilter);

        public RelayCommand<ReportFilterCellViewModel> RemoveFilterCellCommand
        {
            get { return removeFilterCellCommand; }
            set { removeFilterCellCommand = value; }
        }
        
        /// <summary>
        /// The flag must be set before the popup closes, otherwise the close handler would apply
        /// the editor's contents just before they are thrown away.
        /// </summary>
        private void ResetFilter()
        {
            resetRequested = true;
            IsPopupOpened = false;
            SetDefaultFilter();
            resetRequested = false;
        }

        /// <summary>
        /// Sets silent before closing the popup so the close handler does not call back into this
        /// method. Any real change becomes a custom filter, even when a file filter was active,
        /// because UseCustomFilter clears ActiveFileFilter.
        /// </summary>
        private void ApplyFilter()
        {
            silent = true;
            IsPopupOpened = false;
            var filter = ReportFilter?.GetModel();
            if (IsReportFilterChanged(filter))
            {
                UseCustomFilter(filter);
            }
            silent = false;
        }

        /// <summary>
        /// Removes one chip: the cell leaves the collection first, then its ClearValueAction resets
        /// that field on the editor's current model, and the result is applied as a custom filter.
        /// isPausedState keeps the remaining chips from being rebuilt, while the editor and the
        /// observer are still updated.
        /// </summary>
        private void RemoveFilterCell(ReportFilterCellViewModel cell)
        {
            isPausedState = true;
            
            FilterCells.Remove(cell);
            var filterModelToRemoveCell = this.ReportFilter.GetModel();
            cell.ClearValueAction(filterModelToRemoveCell);
            ActiveFileFilter = null;
            // Setting ActiveFileFilter to null above notifies the dialog only when a file was
            // active; this call also covers the case where it was already null.
            LastFiltersDialog.HandleActiveFilterSwitched(null);
            UseCustomFilter(filterModelToRemoveCell);
            
            isPausedState = false;
        }

        private void OnIsPopupOpenedChanged(bool wasClosed, bool isOpened)
        {
            if (isOpened) return;
            if (resetRequested || silent) return;
            ApplyFilter();
        }

        private void OnActiveFileFilterChanged(ReportFilterFileInfo activeFileFilter)
        {
            // Reads the property, which at this point holds the same value as the parameter.
            LastFiltersDialog.HandleActiveFilterSwitched(ActiveFileFilter);
        }

        private void OnLastFiltersLoaded(List<ReportFilterFileInfo> lastFiltersFiles)
        {
            // A null or empty list is ignored entirely; otherwise the first file in the list
            // becomes the active filter.
            if (lastFiltersFiles == null || lastFiltersFiles.Count == 0) return;
            LastFiltersDialog.HandleFiltersLoaded(lastFiltersFiles);
            UseFilter(lastFiltersFiles[0], useCustomFilterIfNotFound: true);
        }

        private void OnReportFilterSavedAs(ReportFilterSavedAsEventArgs args)
        {
            // A rename is reported only when saving moved an existing file to a new path; a first
            // save has no previous path.
            if (args.NewPath != args.PreviousPath && args.PreviousPath != null)
            {
                LastFiltersDialog.HandleFilterFileNameChanged(args.ReportFilterFileInfo, args.PreviousPath);
            }
            // When the filter was custom, the dialog is told explicitly about the newly saved
            // file. Setting ActiveFileFilter below does not call UpdateFilter, so the baseline and
            // the observer stay unchanged here.
            if (ActiveFileFilter == null)
            {
                LastFiltersDialog.HandleActiveFilterSwitched(args.ReportFilterFileInfo);
            }
            
            ActiveFileFilter = args.ReportFilterFileInfo;
        }

        /// <summary>
        /// Restores a saved state (ReportFiltersState.Load): the last filter files, and the file or
        /// custom filter that was in use.
        /// </summary>
        public void Load(ReportFiltersState state)
        {
            // A null LastFilters list is passed on as empty. The active file takes precedence over
            // the custom filter, and when both are null the current filter is left as it is.
            LastFiltersDialog.HandleFiltersLoaded(state.LastFilters ?? new List<ReportFilterFileInfo>());
            if (state.ActiveFileFilter != null)
                UseFilter(state.ActiveFileFilter);
            else if (state.CustomFilter != null)
                UseCustomFilter(state.CustomFilter);
        }

        private void OnChangedByProfileManager(ReportFilterFileInfo filter)
        {
            UseFilter(filter);
        }

        /// <summary>
        /// Requires ActiveFileFilter to be non-null; its only caller checks this. The file's filter
        /// is applied again only when its saved contents differ from the baseline.
        /// </summary>
        private void OnReportsStateInfoChanged()
        {
            if (IsReportFilterChanged(ActiveFileFilter.Filter))
            {
                UseFilter(ActiveFileFilter);
            }
        }

        private void OnReportFilterFileUpdated(ReportFilterFileInfo filterInfo)
        {
            // Only a save of the file currently active affects the applied filter.
            if (filterInfo == null || filterInfo != ActiveFileFilter) return;
            OnReportsStateInfoChanged();
        }
        
        /// <summary>
        /// Clears the file filter before updating, so the state sent to the observer reports no
        /// file.
        /// </summary>
        private void SetDefaultFilter()
        {
            ActiveFileFilter = null;
            UpdateFilter(null);
        }

        private void UseCustomFilter(ReportFilter filter)
        {
            ActiveFileFilter = null;
            UpdateFilter(filter);
        }
        
        /// <summary>
        /// Passes a clone of the file's filter, so edits made in the editor do not reach the file
        /// info's own Filter. A null filterInfo leads to UpdateFilter(null), the default state.
        /// Only filterInfo is null-guarded, not its Filter.
        /// </summary>
        private void UseFilter(ReportFilterFileInfo filterInfo, bool useCustomFilterIfNotFound = true)
        {
            ActiveFileFilter = filterInfo;
            UpdateFilter(filterInfo?.Filter.CloneByProto());
        }
        
        private void UpdateFilter(ReportFilter filter)
        {
            // Both null means the default was already in force.
            if (filter == null && activeFilter == null) return;
            // Callers set ActiveFileFilter before calling this. Switching between two files with
            // equal filters therefore changes ActiveFileFilter, but the observer is not called.
            if (!IsReportFilterChanged(filter)) return;

            if (!isPausedState)
            {
                // The chips are rebuilt before the baseline and the editor change, so
                // GetFilterCells reads the editor's action filter as it was before this update.
                UpdateUiFilter(filter);
            }
            
            activeFilter = filter?.CloneByProto();
            // The public property keeps the passed instance, while the private baseline keeps its
            // own clone.
            ActiveFilter = filter;

            if (!silent)
            {
                UpdateReportFilter(filter);
            }

            // Called last, so the state it builds reflects the new ActiveFilter and
            // ActiveFileFilter.
            reportFiltersStateChangedObserver.OnReportFiltersStateChanged(GetFiltersState(), notifyObservers: true);
        }

        /// <summary>
        /// Treats null and a filter whose HitsAllHands returns true as the same thing. Example:
        /// baseline null and an editor model for which HitsAllHands returns true gives false, so
        /// applying it changes nothing. With both non-null the answer rests on Equals.
        /// </summary>
        private bool IsReportFilterChanged(ReportFilter filter)
        {
            if (activeFilter == null)
                return filter != null && !filter.HitsAllHands();
            if (filter == null) return !activeFilter.HitsAllHands();
            return !filter.Equals(activeFilter);
        }
        
        private void UpdateReportFilter(ReportFilter filter)
        {
            // The editor always gets a model, a fresh default one when none is given.
            if (filter == null)
            {
                filter = new ReportFilter();
            }
            // After the constructor the existing view model is updated in place rather than
            // replaced, so objects bound to it keep working.
            if (ReportFilter != null)
            {
                ReportFilter.Model = filter;
                ReportFilter.SetModel(filter);
            }
            else
            {
                ReportFilter = new ReportFilterViewModel(filter, true);
            }
        }
        
        private void UpdateUiFilter(ReportFilter filter)
        {
            // A null filter leaves an empty chip list.
            FilterCells.Clear();
            if (filter != null)
            {
                FilterCells.AddRange(GetFilterCells(filter));
            }
        }
        
        private ReportFiltersStateInfo GetFiltersState()
        {
            reportFiltersState = reportFiltersState ?? new ReportFiltersStateInfo();
            // File names are taken in the dialog's own order.
            reportFiltersState.LastFiltersFiles = LastFiltersDialog.LastFilters.Select(x => x.Model.FileName).ToList();
            // A custom filter is stored only when no file is active and the filter actually
            // restricts hands. With a file active, only its path is stored; a custom filter that
            // hits all hands stores neither.
            reportFiltersState.CustomFilter = ActiveFileFilter == null
                && ActiveFilter != null && !ActiveFilter.HitsAllHands() ? ActiveFilter : null;
            reportFiltersState.ActiveFilterFile = ActiveFilterFilePath;

            return reportFiltersState;
        }
        
        public ReportFilter ActiveFilter { get; private set; }
        public string ActiveFilterFilePath => ActiveFileFilter?.FileName;
        
        #region Filter Cells
        
        /// <summary>
        /// Compares each field against a freshly constructed ReportFilter. For each field that
        /// differs it yields a chip made of a label and a lambda that sets that field back to the
        /// default. The iterator is lazy and runs when UpdateUiFilter enumerates it.
        /// </summary>
        private IEnumerable<ReportFilterCellViewModel> GetFilterCells(ReportFilter filter)
        {
            var def = new ReportFilter();
            var defHandFilter = def.ReportHandDataFilter;
            var defTrnyFilter = def.TournamentInfoFilter;

            var handFilter = filter.ReportHandDataFilter;
            var trnyFilter = filter.TournamentInfoFilter;

            if (handFilter.Room != defHandFilter.Room)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.Room}: {handFilter.Room.Value.FullName()}", x => x.ReportHandDataFilter.Room = defHandFilter.Room);
            }

            // A range chip appears only when Overlaps reports no overlap with the default range.
            if (!handFilter.FishCount.Overlaps(defHandFilter.FishCount))
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.FishCount}: {handFilter.FishCount.ToStringRounded()}", x => x.ReportHandDataFilter.FishCount = defHandFilter.FishCount);
            }

            if (!handFilter.BbAmount.Overlaps(defHandFilter.BbAmount))
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.BigBlindSize}: {handFilter.BbAmount.ToStringRounded()}", x => x.ReportHandDataFilter.BbAmount = defHandFilter.BbAmount);
            }

            if (!handFilter.PlayersInHand.Overlaps(defHandFilter.PlayersInHand))
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.PlayersInHand}: {handFilter.PlayersInHand.ToStringRounded()}", x => x.ReportHandDataFilter.PlayersInHand = defHandFilter.PlayersInHand);
            }

            if (!handFilter.TableSize.Overlaps(defHandFilter.TableSize))
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.TableSize}: {handFilter.TableSize.ToStringRounded()}", x => x.ReportHandDataFilter.TableSize = defHandFilter.TableSize);
            }

            if (!handFilter.InitialStacksize.Overlaps(defHandFilter.InitialStacksize))
            {
                yield return new ReportFilterCellViewModel($"{Properties.PopupHudEditor.InitialStacksize}: {handFilter.InitialStacksize.ToStringRounded()}", x => x.ReportHandDataFilter.InitialStacksize = defHandFilter.InitialStacksize);
            }

            // Any non-null distance produces a chip, and clearing sets it to null rather than to
            // the default's value.
            if (handFilter.DistanceToFish != null)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.DistanceToFish}: {handFilter.DistanceToFish}", x => x.ReportHandDataFilter.DistanceToFish = null);
            }

            if (!handFilter.MaxFishVpip.Overlaps(defHandFilter.MaxFishVpip))
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.FishVpip}: {handFilter.MaxFishVpip.ToStringRounded()}", x => x.ReportHandDataFilter.MaxFishVpip = defHandFilter.MaxFishVpip);
            }

            if (!handFilter.CurrentSessionLengthMinutes.Overlaps(defHandFilter.CurrentSessionLengthMinutes))
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.CurrentSessionLengthMinutes}: {handFilter.CurrentSessionLengthMinutes.ToStringRounded()}", x => x.ReportHandDataFilter.CurrentSessionLengthMinutes = defHandFilter.CurrentSessionLengthMinutes);
            }

            // Shown when either hour bound is non-zero, formatted with two digits; for example
            // left 8 and right 17 give "08:00-17:00". Clearing resets both bounds to 0.
            if (handFilter.DatePlayedHourLeft != 0 || handFilter.DatePlayedHourRight != 0)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.DateTimeHourPlayed}: {handFilter.DatePlayedHourLeft:00}:00-{handFilter.DatePlayedHourRight:00}:00", x => { x.ReportHandDataFilter.DatePlayedHourLeft = 0; x.ReportHandDataFilter.DatePlayedHourRight = 0; });
            }

            // Each boolean flag below gets a chip only when true, and clearing sets it to false.
            if (handFilter.IsZoom)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.IsZoom}", x => x.ReportHandDataFilter.IsZoom = false);
            }

            if (handFilter.IsCap)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.IsCap}", x => x.ReportHandDataFilter.IsCap = false);
            }

            if (handFilter.IsRegularTable)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.RegularTable}", x => x.ReportHandDataFilter.IsRegularTable = false);
            }

            if (handFilter.IsLimit)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.IsLimit}", x => x.ReportHandDataFilter.IsLimit = false);
            }

            if (handFilter.IsPotLimit)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.IsPotLimit}", x => x.ReportHandDataFilter.IsPotLimit = false);
            }

            if (handFilter.IsNoLimit)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.IsNoLimit}", x => x.ReportHandDataFilter.IsNoLimit = false);
            }

            if (handFilter.IsHoldem)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.IsHoldem}", x => x.ReportHandDataFilter.IsHoldem = false);
            }

            if (handFilter.IsOmaha)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.IsOmaha}", x => x.ReportHandDataFilter.IsOmaha = false);
            }
            
            // Rebuys live on the filter itself and use IsRebuysRangeDefault instead of an Overlaps
            // check.
            if (!filter.IsRebuysRangeDefault)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.Rebuys}: {filter.RebuysRange.ToStringRounded()}", x => x.RebuysRange = def.RebuysRange);
            }

            if (handFilter.WentToShowdown != null)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.WentToShowdown}: {handFilter.WentToShowdown.Value}", x => x.ReportHandDataFilter.WentToShowdown = null);
            }

            if (handFilter.SomeonePostedBlindsOutOfQueue)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.BlindPostersOutOfQueue}", x => x.ReportHandDataFilter.SomeonePostedBlindsOutOfQueue = false);
            }

            if (handFilter.WonHand)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.WonHand}", x => x.ReportHandDataFilter.WonHand = false);
            }

            if (handFilter.IsInPositionFlop)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.IsInPositionFlop}", x => x.ReportHandDataFilter.IsInPositionFlop = false);
            }

            if (handFilter.IsOutOfPositionFlop)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.IsOutOfPositionOnFlop}", x => x.ReportHandDataFilter.IsOutOfPositionFlop = false);
            }
            
            // Position sets are compared against the default with !=, and clearing restores the
            // default value.
            if (handFilter.PlayerPositions != defHandFilter.PlayerPositions)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.Positions}: {handFilter.PlayerPositions.GetDescription()}", x => x.ReportHandDataFilter.PlayerPositions = defHandFilter.PlayerPositions);
            }

            if (handFilter.PositionsOfFirstRaiser != defHandFilter.PositionsOfFirstRaiser)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.FirstRaiserPositionLower}: {handFilter.PositionsOfFirstRaiser.GetDescription()}", x => x.ReportHandDataFilter.PositionsOfFirstRaiser = defHandFilter.PositionsOfFirstRaiser);
            }

            // A null or empty range gives no chip; the label is the range string passed through
            // CutOverflow(50).
            if (handFilter.PreflopRange != null && !handFilter.PreflopRange.IsEmpty)
            {
                yield return new ReportFilterCellViewModel(handFilter.PreflopRange.ToRangeString().CutOverflow(50), x => x.ReportHandDataFilter.PreflopRange = null);
            }

            // Action chips come from the editor's action-filter view model, which turns the
            // filter's ActionFilter into cells; this relies on ReportFilter being set in the
            // constructor.
            foreach (var cell in ReportFilter.ReportHandDataFilter.ActionFilter.ToFilterCells(handFilter.ActionFilter))
            {
                yield return cell;
            }

            // Tournament fields follow the same rules, compared against the default's
            // TournamentInfoFilter.
            if (!trnyFilter.BuyIn.Overlaps(defTrnyFilter.BuyIn))
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.BuyIn}: {trnyFilter.BuyIn.ToStringRounded()}", x => x.TournamentInfoFilter.BuyIn = defTrnyFilter.BuyIn);
            }

            if (trnyFilter.Room != defTrnyFilter.Room)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.Room}: {trnyFilter.Room.Value.FullName()}", x => x.TournamentInfoFilter.Room = defTrnyFilter.Room);
            }

            if (!trnyFilter.InitialStacksizeInBb.Overlaps(defTrnyFilter.InitialStacksizeInBb))
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.InitialTrnyStacksizeInBb}: {trnyFilter.InitialStacksizeInBb.ToStringRounded()}", x => x.TournamentInfoFilter.InitialStacksizeInBb = defTrnyFilter.InitialStacksizeInBb);
            }

            if (!trnyFilter.TotalPlayers.Overlaps(defTrnyFilter.TotalPlayers))
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.TotalPlayerInTrny}: {trnyFilter.TotalPlayers.ToStringRounded()}", x => x.TournamentInfoFilter.TotalPlayers = defTrnyFilter.TotalPlayers);
            }

            if (!trnyFilter.TableSize.Overlaps(defTrnyFilter.TableSize))
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.TableSize}: {trnyFilter.TableSize.ToStringRounded()}", x => x.TournamentInfoFilter.TableSize = defTrnyFilter.TableSize);
            }

            if (trnyFilter.HasBounty)
            {
                yield return new ReportFilterCellViewModel($"{Properties.Poker.HasBounty}", x => x.TournamentInfoFilter.HasBounty = false);
            }
        }
        
        #endregion
    }
}
