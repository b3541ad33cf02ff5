/*
 * ReportFiltersState holds the filter the reports use. A custom filter takes precedence over one
 * loaded from a file, and the state also keeps a list of recently used filter files.
 * ReportFiltersStateInfo is the protobuf form of this state, storing file paths instead of loaded
 * files. Load turns those paths back into file infos through the repository taken from Workflow.
 * The dialog view model connects the save, save-as and load commands to that repository and raises
 * events with what they produce.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;

namespace ZenreVex.DataView.Reports {
    public class ReportFiltersState {
        public ReportFilter CustomFilter;
        public ReportFilterFileInfo ActiveFileFilter;
        public List<ReportFilterFileInfo> LastFilters;

        /// <summary>
        /// When both are set, the custom filter wins. For example, with CustomFilter set and a file
        /// filter active, the custom one is returned.
        /// </summary>
        public ReportFilter ActiveFilter {
            get { return CustomFilter ?? ActiveFileFilter?.Filter; }
        }

        public bool IsCustomFilterSelected {
            get { return CustomFilter != null; }
        }

        public bool IsEmpty {
            // True when neither source gives a filter, which includes an active file info whose
            // Filter is null.
            get { return CustomFilter == null && ActiveFileFilter?.Filter == null; }
        }

        public static ReportFiltersState Load(ReportFiltersStateInfo filtersStateInfo) {
            // A null stored state leaves every field null, so LastFilters is null here, not an
            // empty list.
            if (filtersStateInfo == null) {
                return new ReportFiltersState();
            }

            var rep = Workflow.GetOrThrow<ReportFilterFileInfoRepository>();
            var result = new ReportFiltersState {
                CustomFilter = filtersStateInfo.CustomFilter,
                ActiveFileFilter = filtersStateInfo.ActiveFilterFile != null ? rep.Get(filtersStateInfo.ActiveFilterFile) : null,
                LastFilters = filtersStateInfo.LastFiltersFiles.NotNull().Select(x => rep.Get(x)).NotNull().ToList()
            };

            // A file entry resolved without a filter is discarded, so the loaded state does not
            // keep a file that supplies nothing.
            if (result.ActiveFileFilter?.Filter == null)
                result.ActiveFileFilter = null;

            return result;
        }
    }

    [ProtoContract]
    public class ReportFiltersStateInfo {
        /// <summary>
        /// These member numbers fix the stored layout. Changing them would make earlier saved
        /// states read back into the wrong fields.
        /// </summary>
        [ProtoMember(1)]
        public ReportFilter CustomFilter;

        [ProtoMember(2)]
        public string ActiveFilterFile;

        /// <summary>
        /// Starts empty, as protobuf writes no empty list: a state saved without last files reads
        /// back with an empty list.
        /// </summary>
        [ProtoMember(3)]
        public List<string> LastFiltersFiles = new List<string>();
    }

    /// <summary>
    /// Offers three commands: save the active filter, save it to a new path, and load filter files.
    /// Results leave only through the events.
    /// </summary>
    public class ReportFilterFileDialogViewModel : ObservableObject {
        private readonly IActiveReportFilterProvider _activeReportFilterProvider;

        public event Action<ReportFilterFileInfo> FilterSaved;
        public event Action<ReportFilterSavedAsEventArgs> FilterSavedAs;
        public event Action<List<ReportFilterFileInfo>> FiltersLoaded;

        public System.Windows.Input.ICommand SaveFilterCommand { get; set; }
        public System.Windows.Input.ICommand SaveFilterAsCommand { get; set; }
        public System.Windows.Input.ICommand LoadFiltersCommand { get; set; }

        public ReportFilterFileDialogViewModel(IActiveReportFilterProvider activeReportFilterProvider) {
            _activeReportFilterProvider = activeReportFilterProvider;
            SaveFilterCommand = new RelayCommand(SaveFilter, CanSaveFilter);
            SaveFilterAsCommand = new RelayCommand(SaveFilterAs, CanSaveFilterAs);
            LoadFiltersCommand = new RelayCommand(LoadFilters);
        }

        /// <summary>
        /// Does nothing when there is no active filter. When the filter has no file path yet, it
        /// falls back to save-as so a path gets chosen.
        /// </summary>
        private void SaveFilter() {
            if (_activeReportFilterProvider.ActiveFilter == null)
                return;
 
            if (_activeReportFilterProvider.ActiveFilterFilePath == null)
            {
                SaveFilterAs();
                return;
            }

            var handler = FilterSaved;
            // With no FilterSaved subscriber, this returns before the repository save, so nothing
            // is written.
            if (handler == null) return;

            var fileRep = Workflow.GetOrThrow<ReportFilterFileInfoRepository>();
            handler(fileRep.Save(_activeReportFilterProvider.ActiveFilterFilePath, _activeReportFilterProvider.ActiveFilter));
        }

        private void SaveFilterAs()
        {

            if (_activeReportFilterProvider.ActiveFilter == null)
                return;

            // The current path, which may be null, is passed to the dialog. A null result ends the
            // command.
            var path = Workflow.GetOrThrow<IFileDialogs>().ChooseFileToSave(_activeReportFilterProvider.ActiveFilterFilePath, ".repf");
            if (path == null) return;

            // Unlike SaveFilter, the file is written here while the args are built, before the
            // handler check, so it is saved even with no subscriber. PreviousPath lets the
            // listener see which path was replaced.
            var args = new ReportFilterSavedAsEventArgs {
                NewPath = path,
                PreviousPath = _activeReportFilterProvider.ActiveFilterFilePath,
                ReportFilterFileInfo = Workflow.GetOrThrow<ReportFilterFileInfoRepository>().Save(path, _activeReportFilterProvider.ActiveFilter)
            };

            var handler = FilterSavedAs;
            if (handler == null) return;
            handler(args);
        }

        private void LoadFilters() {
            // The dialog filter lists .repf files first, with an all-files option after it.
            List<string> paths = Workflow.GetOrThrow<IFileDialogs>().ChooseFiles(true, String.Format("Report Filters (*{0})|*{1}|All files (*.*)|*.*", ".repf", ".repf"));
            if (paths == null) return;

            // Picked files that the repository resolves to null are dropped, so the event may
            // carry fewer entries than were chosen, or an empty list.
            var files = paths.Select(x => Workflow.GetOrThrow<ReportFilterFileInfoRepository>().Get(x)).NotNull().ToList();

            var handler = FiltersLoaded;
            if (handler != null)
                handler(files);
        }

        /// <summary>
        /// Saving is disabled when the active filter is null or hits all hands, so a filter that
        /// restricts nothing cannot be saved by either command.
        /// </summary>
        private bool CanSaveFilter() {
            return _activeReportFilterProvider.ActiveFilter != null && !_activeReportFilterProvider.ActiveFilter.HitsAllHands();
        }

        /// <summary>
        /// Applies the same rule as CanSaveFilter.
        /// </summary>
        private bool CanSaveFilterAs() {
            return _activeReportFilterProvider.ActiveFilter != null && !_activeReportFilterProvider.ActiveFilter.HitsAllHands();
        }
    }
}
