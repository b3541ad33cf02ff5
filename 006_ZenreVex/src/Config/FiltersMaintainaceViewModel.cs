/*
 * Shows how many filters exist, how many are referenced by popup profiles, HUD profiles and filter
 * groups, and how many are unused, and lets the user delete the unused ones. OnLoaded and the
 * delete command both refresh the figures through UpdateCounts. UpdateCounts runs each count
 * except the total on a background task, one after another. The delete command is enabled only
 * while UnusedFilters is above zero, and IsBusy is set around the work.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.FilterEditor;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor;

namespace ZenreVex.Config
{
    public class FiltersMaintainaceViewModel : ObservableObject, ILoadedObserver
    {
        private int totalFilters;
        private int filtersInPopups;
        private int filtersInHuds;
        private int filtersInGroups;
        private int unusedFilters;
        private bool isBusy;
        private ICommand deleteUnusedFilters;

        public FiltersMaintainaceViewModel()
        {
            DeleteUnusedFilters = new RelayCommand(DeleteUnusedFiltersExecute, CanDeleteUnusedFilters);
        }

        public int TotalFilters
        {
            get { return totalFilters; }
            set { totalFilters = value; RaisePropertyChanged("TotalFilters"); }
        }

        public int FiltersInPopups
        {
            get { return filtersInPopups; }
            set { filtersInPopups = value; RaisePropertyChanged("FiltersInPopups"); }
        }

        public int FiltersInHuds
        {
            get { return filtersInHuds; }
            set { filtersInHuds = value; RaisePropertyChanged("FiltersInHuds"); }
        }

        public int FiltersInGroups
        {
            get { return filtersInGroups; }
            set { filtersInGroups = value; RaisePropertyChanged("FiltersInGroups"); }
        }

        public int UnusedFilters
        {
            get { return unusedFilters; }
            set { unusedFilters = value; RaisePropertyChanged("UnusedFilters"); }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        public ICommand DeleteUnusedFilters
        {
            get { return deleteUnusedFilters; }
            set { deleteUnusedFilters = value; }
        }

        public async void DeleteUnusedFiltersExecute()
        {
            // Deletion is refused while any EditorWindow or FilterEditorWindow is open; the user
            // gets a message and nothing is removed.
            if (AppWindowsHelper.FindWindows(x => x is EditorWindow || x is FilterEditorWindow).Any())
            {
                Workflow.Get<IMessageDialogService>().ShowOkDialog(ZenreVex.Properties.Config.CloseEditorWindows);
                return;
            }

            // Only an explicit Yes continues; No or Cancel returns before IsBusy is set.
            if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(ZenreVex.Properties.Common.AreYouSure, false) != MessageBoxResult.Yes)
            {
                return;
            }

            IsBusy = true;
            // The returned count is discarded; UpdateCounts recounts afterwards.
            await Task.Factory.StartNew<int>(() => UnusedEntitiesHelper.RemoveUnusedFilters());
            // Runs after the removal so directories it leaves empty under the filter folder are
            // deleted too.
            await Task.Factory.StartNew(() => DirectoryHelper.RemoveEmptyDirectories(PathsProvider.GetAbsoluteDir<Filter>()));
            await UpdateCounts();
            IsBusy = false;
        }

        public void OnLoaded()
        {
            IsBusy = true;
            UpdateCounts();
            IsBusy = false;
        }

        public async Task UpdateCounts()
        {
            // Read directly from ListObjects on the calling thread, unlike the counts below.
            TotalFilters = Workflow.Get<Repository<Filter>>().ListObjects.Count;
            // Each profile's ids, dependencies included, are deduplicated, then deduplicated again
            // across profiles, so a shared filter counts once: profiles with {1,2} and {2,3} give
            // 3.
            FiltersInPopups = await Task.Factory.StartNew<int>(() =>
                Workflow.Get<Repository<PopupProfile>>().ListObjectsThreadSafe
                    .SelectMany(x => x.Popup.GetFiltersToImportWithDependancies(new HashSet<int>()).Distinct())
                    .Distinct().Count());
            // HUD profiles are counted the same way, through their Popup member.
            FiltersInHuds = await Task.Factory.StartNew<int>(() =>
                Workflow.Get<Repository<HudProfile>>().ListObjectsThreadSafe
                    .SelectMany(x => x.Popup.GetFiltersToImportWithDependancies(new HashSet<int>()).Distinct())
                    .Distinct().Count());
            // Counts distinct FilterId values, so several groups on one filter count once.
            FiltersInGroups = await Task.Factory.StartNew<int>(() =>
                Workflow.Get<Repository<FilterGroup>>().ListObjectsThreadSafe.Select(x => x.FilterId).Distinct().Count());
            UnusedFilters = await Task.Factory.StartNew<int>(() => UnusedEntitiesHelper.GetUnsedFilters().Count());
            // Makes WPF requery CanDeleteUnusedFilters now that UnusedFilters may have changed.
            CommandManager.InvalidateRequerySuggested();
        }

        private bool CanDeleteUnusedFilters()
        {
            return UnusedFilters > 0;
        }
    }
}
