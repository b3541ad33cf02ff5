using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Config;
using ZenreVex.DataView.Reports;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The report filter files used last, newest first, with the one in use marked active
    /// (ReportFilterStateViewModel keeps it up to date and saves the file names).
    /// </summary>
    public class ReportLastFiltersDialogViewModel : ObservableObject
    {
        public ObservableCollection<ReportLastFilterViewModel> LastFilters { get; } = new ObservableCollection<ReportLastFilterViewModel>();

        /// <summary>
        /// Raised with the file chosen in the list, which the report then uses.
        /// </summary>
        public event Action<ReportFilterFileInfo> FilterChosen;

        public ICommand ChooseFilterCommand => new RelayCommand<ReportLastFilterViewModel>(x => FilterChosen?.Invoke(x.Model));

        /// <summary>
        /// Loaded files go to the top in the order given; a file already listed moves there. The list
        /// keeps at most ConfigReports.MaxLastFiltersCount files, the oldest dropping out.
        /// </summary>
        public void HandleFiltersLoaded(List<ReportFilterFileInfo> filters)
        {
            for (int i = filters.Count - 1; i >= 0; i--)
            {
                MoveToTop(filters[i]);
            }
        }

        /// <summary>
        /// Marks the file now in use as the active one (moving it to the top); null, a custom
        /// filter, leaves none active.
        /// </summary>
        public void HandleActiveFilterSwitched(ReportFilterFileInfo filter)
        {
            var active = filter == null ? null : MoveToTop(filter);

            foreach (var item in LastFilters)
            {
                item.IsActive = item == active;
            }
        }

        /// <summary>
        /// A filter saved under a new name keeps its place in the list.
        /// </summary>
        public void HandleFilterFileNameChanged(ReportFilterFileInfo filter, string previousPath)
        {
            var item = Find(previousPath);
            if (item != null)
            {
                item.Model = filter;
                item.SetModel(filter);
            }
        }

        private ReportLastFilterViewModel MoveToTop(ReportFilterFileInfo filter)
        {
            var item = Find(filter.FileName);
            if (item == null)
            {
                item = new ReportLastFilterViewModel(filter);
            }
            else
            {
                item.Model = filter;
                item.SetModel(filter);
                LastFilters.Remove(item);
            }

            LastFilters.Insert(0, item);
            if (LastFilters.Count > ConfigReports.I.MaxLastFiltersCount) LastFilters.RemoveLast();
            return item;
        }

        private ReportLastFilterViewModel Find(string fileName)
        {
            return LastFilters.FirstOrDefault(x => x.Model.FileName == fileName);
        }
    }

    /// <summary>
    /// One file in the list of last report filters.
    /// </summary>
    public class ReportLastFilterViewModel : ViewModelBase<ReportFilterFileInfo>
    {
        private bool _isActive;
        private string _name;

        public ReportLastFilterViewModel(ReportFilterFileInfo model) : base(model)
        {
        }

        /// <summary>
        /// The file's name as the list shows it, without folder and extension.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                _isActive = value;
                RaisePropertyChanged(nameof(IsActive));
            }
        }

        public override void SetModel(ReportFilterFileInfo model)
        {
            Name = System.IO.Path.GetFileNameWithoutExtension(model.FileName);
        }

        public override ReportFilterFileInfo GetModel(ReportFilterFileInfo model)
        {
            return model;
        }
    }
}
