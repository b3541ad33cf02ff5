/*
 * Holds the settings for a dialog that clones a caller-supplied list of filter ids, either by
 * parameters (player and villain positions, effective and initial stack ranges with their unit
 * flags, display conditions) or from a custom filter template renamed by prefix, suffix or
 * substring replacement. SetModel unpacks a MassCloneDialogResult into wrapper view models and
 * bound properties, and GetModel writes them back onto a result object. Every setter raises a
 * property-change notification so the bound view refreshes. IDataErrorInfo validation applies only
 * to custom-filter cloning, which needs a usable naming rule and a selected template. Two commands
 * set or clear that template.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class MassCloneDialogViewModel : ViewModelBase<MassCloneDialogResult>, IDataErrorInfo
    {
        public List<int> FiltersToClone { get; set; }

        private bool _cloneByParameters;
        private PositionsDialogViewModel _playerPosition;
        private PositionsDialogViewModel _villainPosition;
        private RangeViewModel _effStackRange;
        /// <summary>
        /// The BB and M flags below are separate fields with independent setters. Only SetModel
        /// keeps them opposite, and only the BB flag is written back by GetModel.
        /// </summary>
        private bool _isEffStacksizeInBB;
        private bool _isEffStacksizeInM;
        private bool _isEffStacksizeAmongVpiped;
        private RangeViewModel _initialStacksizeRange;
        private bool _isInitialStacksizeInBB;
        private bool _isInitialStacksizeInM;
        private bool _applyDisplayConditions;
        private bool _cloneByCustomFilter;
        private Filter _customFilter;
        private string _suffix;
        private string _prefix;
        private string _substringToReplace;
        private string _replaceStringValue;

        /// <summary>
        /// Only the clone mode is taken from the initial result here. The remaining properties stay
        /// null or false until SetModel runs, and GetModel depends on them.
        /// </summary>
        public MassCloneDialogViewModel(List<int> filtersToClone, MassCloneDialogResult initialDialogResult)
            : base(initialDialogResult, true, null)
        {
            // Parameter-based cloning is the default when no saved result is given.
            _cloneByParameters = initialDialogResult?.CloneByParameters ?? true;
            FiltersToClone = filtersToClone;

            CreateCustomFilterCommand = new RelayCommand(CreateCustomFilter);
            // The remove command is enabled only while a template is selected.
            RemoveCustomFilterCommand = new RelayCommand(RemoveCustomFilter, () => CustomFilter != null);
        }

        /// <summary>
        /// Every call builds fresh position and range wrapper view models and replaces the previous
        /// ones, raising change notifications for each. A null model throws on its first member
        /// access.
        /// </summary>
        public override void SetModel(MassCloneDialogResult model)
        {
            CloneByParameters = model.CloneByParameters;
            PlayerPosition = new PositionsDialogViewModel(model.PlayerPosition);
            VillainPosition = new PositionsDialogViewModel(model.VillainPosition);
            EffStackRange = new RangeViewModel(model.EffStackOnFirstActionRange, null, null);
            IsEffStacksizeInBB = model.IsEffStacksizeInBB;
            // Derives the M flag as the inverse of the loaded BB flag, so exactly one unit is set
            // after loading. For example, a model with IsEffStacksizeInBB false gives InBB false
            // and InM true.
            IsEffStacksizeInM = !IsEffStacksizeInBB;
            IsEffStacksizeAmongVpiped = model.IsEffStackAmongVpiped;
            InitialStacksizeRange = new RangeViewModel(model.InitialStacksizeRange, null, null);
            IsInitialStacksizeInBB = model.IsInitialStacksizeInBB;
            // Reads the model directly instead of the property just set; the result is the same
            // inverse rule as for the effective stack.
            IsInitialStacksizeInM = !model.IsInitialStacksizeInBB;

            ApplyDisplayConditions = model.ApplyDisplayConditions;

            CloneByCustomFilter = model.CloneByCustomFilter;
            CustomFilter = model.CustomFilter;
            Suffix = model.Suffix;
            Prefix = model.Prefix;
            SubstringToReplace = model.SubstringToReplace;
            ReplaceStringValue = model.ReplaceStringValue;
        }

        /// <summary>
        /// Mutates and returns the instance passed in rather than creating a new one. SetModel must
        /// have run first, because the position and range wrappers are dereferenced here. The M
        /// unit flags are not stored, so a loaded result carries the unit only as the BB flag.
        /// </summary>
        public override MassCloneDialogResult GetModel(MassCloneDialogResult model)
        {
            model.CloneByParameters = CloneByParameters;
            model.PlayerPosition = PlayerPosition.GetModel();
            model.VillainPosition = VillainPosition.GetModel();
            model.EffStackOnFirstActionRange = EffStackRange.GetModel();
            model.IsEffStacksizeInBB = IsEffStacksizeInBB;
            model.IsEffStackAmongVpiped = IsEffStacksizeAmongVpiped;
            model.InitialStacksizeRange = InitialStacksizeRange.GetModel();
            model.IsInitialStacksizeInBB = IsInitialStacksizeInBB;

            model.ApplyDisplayConditions = ApplyDisplayConditions;
            model.CloneByCustomFilter = CloneByCustomFilter;
            model.CustomFilter = CustomFilter;
            model.Prefix = Prefix;
            model.Suffix = Suffix;
            model.SubstringToReplace = SubstringToReplace;
            model.ReplaceStringValue = ReplaceStringValue;

            return model;
        }

        public bool CloneByParameters
        {
            get => _cloneByParameters;
            set
            {
                _cloneByParameters = value;
                RaisePropertyChanged(nameof(CloneByParameters));
            }
        }

        public PositionsDialogViewModel PlayerPosition
        {
            get => _playerPosition;
            set
            {
                _playerPosition = value;
                RaisePropertyChanged(nameof(PlayerPosition));
            }
        }

        public PositionsDialogViewModel VillainPosition
        {
            get => _villainPosition;
            set
            {
                _villainPosition = value;
                RaisePropertyChanged(nameof(VillainPosition));
            }
        }

        public RangeViewModel EffStackRange
        {
            get => _effStackRange;
            set
            {
                _effStackRange = value;
                RaisePropertyChanged(nameof(EffStackRange));
            }
        }

        public bool IsEffStacksizeInBB
        {
            get => _isEffStacksizeInBB;
            set
            {
                _isEffStacksizeInBB = value;
                RaisePropertyChanged(nameof(IsEffStacksizeInBB));
            }
        }

        public bool IsEffStacksizeInM
        {
            get => _isEffStacksizeInM;
            set
            {
                _isEffStacksizeInM = value;
                RaisePropertyChanged(nameof(IsEffStacksizeInM));
            }
        }

        public bool IsEffStacksizeAmongVpiped
        {
            get => _isEffStacksizeAmongVpiped;
            set
            {
                _isEffStacksizeAmongVpiped = value;
                RaisePropertyChanged(nameof(IsEffStacksizeAmongVpiped));
            }
        }

        public RangeViewModel InitialStacksizeRange
        {
            get => _initialStacksizeRange;
            set
            {
                _initialStacksizeRange = value;
                RaisePropertyChanged(nameof(InitialStacksizeRange));
            }
        }

        public bool IsInitialStacksizeInBB
        {
            get => _isInitialStacksizeInBB;
            set
            {
                _isInitialStacksizeInBB = value;
                RaisePropertyChanged(nameof(IsInitialStacksizeInBB));
            }
        }

        public bool IsInitialStacksizeInM
        {
            get => _isInitialStacksizeInM;
            set
            {
                _isInitialStacksizeInM = value;
                RaisePropertyChanged(nameof(IsInitialStacksizeInM));
            }
        }


        public bool ApplyDisplayConditions
        {
            get => _applyDisplayConditions;
            set
            {
                _applyDisplayConditions = value;
                RaisePropertyChanged(nameof(ApplyDisplayConditions));
            }
        }

        public bool CloneByCustomFilter
        {
            get => _cloneByCustomFilter;
            set
            {
                _cloneByCustomFilter = value;
                RaisePropertyChanged(nameof(CloneByCustomFilter));
            }
        }

        public Filter CustomFilter
        {
            get => _customFilter;
            set
            {
                _customFilter = value;
                RaisePropertyChanged(nameof(CustomFilter));
            }
        }

        public string Suffix
        {
            get => _suffix;
            set
            {
                _suffix = value;
                RaisePropertyChanged(nameof(Suffix));
            }
        }

        public string Prefix
        {
            get => _prefix;
            set
            {
                _prefix = value;
                RaisePropertyChanged(nameof(Prefix));
            }
        }

        public string SubstringToReplace
        {
            get => _substringToReplace;
            set
            {
                _substringToReplace = value;
                RaisePropertyChanged(nameof(SubstringToReplace));
            }
        }

        public string ReplaceStringValue
        {
            get => _replaceStringValue;
            set
            {
                _replaceStringValue = value;
                RaisePropertyChanged(nameof(ReplaceStringValue));
            }
        }

        /// <summary>
        /// Returns the same message whatever columnName is asked for, so every bound field shows
        /// the same error. Mode-parameter cloning never reports an error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (!CloneByCustomFilter)
                {
                    return null;
                }

                // A naming rule is missing when prefix and suffix are both blank and the
                // replacement pair is incomplete. For example, Prefix "", Suffix " ",
                // SubstringToReplace "abc" and ReplaceStringValue "" yields WrongNamingRules. A
                // non-blank prefix alone satisfies the rule.
                if (string.IsNullOrWhiteSpace(Prefix)
                    && string.IsNullOrWhiteSpace(Suffix)
                    && (string.IsNullOrWhiteSpace(SubstringToReplace)
                        || string.IsNullOrWhiteSpace(ReplaceStringValue)))
                {
                    return Properties.PopupHudEditor.WrongNamingRules;
                }

                // Checked only after the naming rule passes, so when both are missing, only the
                // naming message appears. For example, Prefix "x" with no template yields
                // SelectFilterTemplate.
                if (CustomFilter == null)
                {
                    return Properties.PopupHudEditor.SelectFilterTemplate;
                }

                return null;
            }
        }

        /// <summary>
        /// Whole-object error using the same checks, in the same order, as the indexer. Any change
        /// to one must be mirrored in the other, or the per-field and overall messages will
        /// disagree.
        /// </summary>
        public string Error
        {
            get
            {
                if (!CloneByCustomFilter)
                {
                    return null;
                }

                if (string.IsNullOrWhiteSpace(Prefix) && string.IsNullOrWhiteSpace(Suffix)
                                                      && (string.IsNullOrWhiteSpace(SubstringToReplace)
                                                          || string.IsNullOrWhiteSpace(ReplaceStringValue)))
                {
                    return Properties.PopupHudEditor.WrongNamingRules;
                }

                if (CustomFilter == null)
                {
                    return Properties.PopupHudEditor.SelectFilterTemplate;
                }

                return null;
            }
        }

        public ICommand CreateCustomFilterCommand { get; set; }
        public ICommand RemoveCustomFilterCommand { get; set; }

        private void CreateCustomFilter()
        {
            // Resolves the filter editor service from Workflow and opens it on a new, empty
            // Filter, not on the current template.
            var filter = Workflow.Get<IMultiEntityEditorService<Filter>>().ShowEditorDialog(new Filter());
            // A null result from the editor leaves any previously selected template in place.
            if (filter == null)
                return;

            CustomFilter = filter;
        }

        private void RemoveCustomFilter()
        {
            // With custom cloning on and a valid naming rule, clearing the template makes
            // validation report SelectFilterTemplate. It also disables this same command, since
            // its can-execute check requires a template.
            CustomFilter = null;
        }
    }
}
