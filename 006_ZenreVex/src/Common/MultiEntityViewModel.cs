/*
 * Wraps a stored entity for editing and searching, exposing its name, description and base flag.
 * SetModel copies the entity in while IsSettingModel is raised, so the Name setter renames the
 * repository's copy without saving it. A later Name change writes the new name to the repository
 * entity and saves it immediately. GetModel writes back only Name and Description, and the search
 * text is the name.
 */
using Common;
using ZenreVex.Common.SearchDialog;

namespace ZenreVex.Common
{

    public class MultiEntityViewModel<T> : ViewModelBase<T>, ISearchableItem where T : MultiEntity
    {
        protected bool IsSettingModel;
        private bool _isBase;
        private bool _isEditingBlocked;

        public MultiEntityViewModel(T model)
            : base(model)
        {

        }

        public override void SetModel(T model)
        {
            IsSettingModel = true;
            // A null name becomes "New " plus the type name, so a T named Strategy gives "New
            // Strategy".
            Name = model.Name ?? ("New " + typeof(T).Name);
            Description = model.Description;
            IsBase = model.IsBase;
            IsSettingModel = false;
            // Set after IsSettingModel is cleared. Editing is blocked only for locked entities
            // that are either hidden in the editor or whose pack LicenseProvider.IsPackPurchased
            // reports as not purchased.
            IsEditingBlocked = model.IsLocked && (model.IsHiddenInEditor || !LicenseProvider.IsPackPurchased(model.PackId));
        }

        public override T GetModel(T model)
        {
            model.Name = Name;
            model.Description = Description;
            return model;
        }

        public bool IsBase
        {
            get { return _isBase; }
            set
            {
                _isBase = value;
            }
        }

        public bool IsEditingBlocked
        {
            get { return _isEditingBlocked; }
            set { _isEditingBlocked = value; }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                // Null, whitespace-only and unchanged names are ignored, so this setter can't
                // clear the name.
                if (_name == value || string.IsNullOrWhiteSpace(value))
                    return;

                // Skipped on the first assignment, while _name is still null. Later renames are
                // also applied to the repository's entity with Model's id, and that entity is
                // saved unless SetModel is running.
                if (_name != null)
                {
                    T model = Workflow.Get<Repository<T>>().GetById(Model.Id);
                    if (model != null)
                    {
                        model.Name = value;
                        if (!IsSettingModel)
                            model.SaveEntity();
                    }
                }
                _name = value;
                RaisePropertyChanged("Name");
            }

        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                RaisePropertyChanged("Description");
            }
        }
        public string SearchableText
        {
            get { return Name; }
        }
        private bool _hitsSearchCriteria;
        public bool HitsSearchCriteria
        {
            get { return _hitsSearchCriteria; }
            set
            {
                // Notifies only on an actual change.
                if (_hitsSearchCriteria == value)
                    return;
                _hitsSearchCriteria = value;
                RaisePropertyChanged("HitsSearchCriteria");
            }
        }
        private int _searchPriority;
        public int SearchPriority
        {
            get { return _searchPriority; }
            set { _searchPriority = value; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
