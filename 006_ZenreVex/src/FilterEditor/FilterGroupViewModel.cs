/*
 * Wraps a FilterGroup model for editing and saves it back after each edit. SetModel copies the
 * model's abbreviation, filter, colour and weak flag into properties and child view models, and
 * later changes to any of them call Save. Saves come from three places: this object's own
 * PropertyChanged (except IsSelected), the filter selector's DescriptionChanged event and the
 * colour picker's PropertyChanged event. Save does nothing while _isRefreshing is set, so the
 * setters that SetModel calls while loading do not write the model straight back.
 */
using System.ComponentModel;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    public class FilterGroupViewModel : global::Common.ViewModelBase<FilterGroup>, ISelectable
    {
        /// <summary>
        /// True only while SetModel is copying values in, so the change events it raises do not
        /// save a half-loaded model.
        /// </summary>
        private bool _isRefreshing;

        private string _abbreviation;
        private SelectableMultiEntityViewModel<Filter> _filter;
        private ColorPickerViewModel _colorPicker;
        private bool _isWeak;
        private bool _isSelected;

        public FilterGroupViewModel() : base(null)
        {
            PropertyChanged += ViewModel_PropertyChanged;
        }

        public FilterGroupViewModel(FilterGroup model) : base(model)
        {
            PropertyChanged += ViewModel_PropertyChanged;
        }

        public override void SetModel(FilterGroup model)
        {
            _isRefreshing = true;

            Abbreviation = model.Abbreviation;
            // A new selector is built on every SetModel call from the entity that FilterId looks
            // up, and the handler is attached to that new instance.
            Filter = new SelectableMultiEntityViewModel<Filter>(model.FilterId.GetEntity<Filter>(), true, null);
            Filter.DescriptionChanged += SelectableMultiEntityViewModel_DescriptionChanged;
            // The picker starts from the model's colour and later colour changes trigger a save
            // through ColorPicker_PropertyChanged.
            ColorPicker = new ColorPickerViewModel(model.Color);
            ColorPicker.PropertyChanged += ColorPicker_PropertyChanged;
            IsWeak = model.IsWeak;

            _isRefreshing = false;
        }

        public override FilterGroup GetModel(FilterGroup model)
        {
            model.Abbreviation = Abbreviation;
            // If no filter is selected, this returns null and the model keeps its previous
            // FilterId and Name.
            var filter = Filter.GetModel();
            if (filter != null)
            {
                model.FilterId = filter.Id;
                // The group's name follows the chosen filter's name instead of being edited on its
                // own.
                model.Name = filter.Name;
            }
            model.Color = ColorPicker.SelectedColor;
            model.IsWeak = IsWeak;

            return model;
        }

        public string Abbreviation
        {
            get => _abbreviation;
            set
            {
                _abbreviation = value;
                RaisePropertyChanged("Abbreviation");
            }
        }

        public SelectableMultiEntityViewModel<Filter> Filter
        {
            get => _filter;
            set
            {
                _filter = value;
                RaisePropertyChanged("Filter");
            }
        }

        public ColorPickerViewModel ColorPicker
        {
            get => _colorPicker;
            set
            {
                _colorPicker = value;
                RaisePropertyChanged("ColorPicker");
            }
        }

        public bool IsWeak
        {
            get => _isWeak;
            set
            {
                // Assigning the value it already has raises no event and so causes no save; the
                // other setters raise an event every time.
                if (_isWeak == value)
                    return;

                _isWeak = value;

                RaisePropertyChanged("IsWeak");
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public void Save()
        {
            if (_isRefreshing)
                return;

            // Rebuilds the model from the current property values through GetModel, then persists
            // it.
            GetModel().SaveEntity();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Selection is screen state only, so selecting or deselecting a row does not write to
            // storage.
            if (e.PropertyName != "IsSelected")
                Save();
        }

        private void SelectableMultiEntityViewModel_DescriptionChanged(string obj)
        {
            Save();
        }

        private void ColorPicker_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Save();
        }
    }
}
