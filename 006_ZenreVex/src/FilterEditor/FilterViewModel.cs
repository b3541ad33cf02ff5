/*
 * Edits one Filter through five tab view models. SetModel builds the tabs from the filter and
 * routes their Selected events into SelectedTab. Undo and redo go to whichever tab is selected.
 * GetModel copies the name, every tab and the diagram flag back into a Filter. SaveCommand runs
 * GetModel and then saves. A rename is an exception: it is saved to the repository as soon as Name
 * changes.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    public class FilterViewModel : ViewModelBase<Filter>
    {
        public FilterViewModel(Filter model)
            : base(model)
        {
            InitSaveCommand();
        }

        /// <summary>
        /// Separate from the managers the tabs receive in SetModel.
        /// </summary>
        public UndoRedoManager UndoRedoManager = new UndoRedoManager();

        private string name;
        private bool isNameInEditMode;
        private FilterActionTabViewModel actionTab;
        private HandStrengthTabViewModel handStrengthTab;
        private PreflopTabViewModel preflopTab;
        private BetSizingTabViewModel betSizingTab;
        private FilterGroupsTabViewModel groupsTab;
        private bool isActionDetailsCollapsed;
        private object selectedTab;
        private bool buildSecondDiagram;
        private bool isSelected;
        private bool isEditingBlocked;
        
        public override void SetModel(Filter model)
        {
            Name = model.Name;
            // Each tab that takes a manager gets a fresh one, so each keeps its own undo history.
            ActionTab = new FilterActionTabViewModel(model, new UndoRedoManager(), true, this);
            HandStrengthTab = new HandStrengthTabViewModel(model, new UndoRedoManager(), true, this);
            PreflopTab = new PreflopTabViewModel(model);

            BetSizing = new BetSizingTabViewModel(model, new UndoRedoManager());
            Groups = new FilterGroupsTabViewModel(model, new UndoRedoManager());

            // Whichever tab raises Selected becomes SelectedTab. Undo and redo then act on that
            // tab.
            ActionTab.Selected += TabSelected;
            HandStrengthTab.Selected += TabSelected;
            PreflopTab.Selected += TabSelected;
            BetSizing.Selected += TabSelected;
            Groups.Selected += TabSelected;

            // Set after the handlers are attached, so any Selected event this raises reaches
            // TabSelected and fills SelectedTab.
            ActionTab.IsSelected = true;

            BuildSecondDiagram = model.BuildSecondDiagram;

            // Only locked filters are blocked, and only if they are hidden in the editor or their
            // pack is not purchased. For example, a locked, visible filter from a purchased pack
            // stays editable.
            IsEditingBlocked = model.IsLocked && (model.IsHiddenInEditor || !LicenseProvider.IsPackPurchased(model.PackId));
        }

        /// <summary>
        /// Writes into the given instance and returns it. Each tab copies its own part into the
        /// same model.
        /// </summary>
        public override Filter GetModel(Filter model)
        {
            // Trimmed on the way out. A null name stays null.
            model.Name = Name?.Trim();
            ActionTab.GetModel(model);
            HandStrengthTab.GetModel(model);

            PreflopTab.GetModel(model);
            BetSizing.GetModel(model);
            Groups.GetModel(model);
            model.BuildSecondDiagram = BuildSecondDiagram;

            return model;
        }
        
        private void TabSelected(object obj)
        {
            SelectedTab = obj;
        }

        public string Name
        {
            get { return name; }
            set
            {
                // Null, empty or whitespace-only input is ignored and the old name is kept.
                if (string.IsNullOrWhiteSpace(value))
                    return;

                if (name != value)
                {
                    // On the first assignment (from SetModel) the name is still null, so loading
                    // never writes back. Later changes load the stored filter by Model.Id and save
                    // the new name at once, as given and without trimming.
                    if (name != null)
                    {
                        var model = Workflow.Get<Repository<Filter>>().GetById(Model.Id);
                        if (model != null)
                        {
                            model.Name = value;
                            model.SaveEntity();
                        }
                    }

                    name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        public bool IsNameInEditMode
        {
            get { return isNameInEditMode; }
            set
            {
                isNameInEditMode = value;
                RaisePropertyChanged("IsNameInEditMode");
            }
        }

        public FilterActionTabViewModel ActionTab
        {
            get { return actionTab; }
            set
            {
                actionTab = value;
                RaisePropertyChanged("ActionTab");
            }
        }

        public HandStrengthTabViewModel HandStrengthTab
        {
            get { return handStrengthTab; }
            set
            {
                handStrengthTab = value;
                RaisePropertyChanged("HandStrengthTab");
            }
        }

        public PreflopTabViewModel PreflopTab
        {
            get { return preflopTab; }
            set
            {
                preflopTab = value;
                RaisePropertyChanged("PreflopTab");
            }
        }

        public BetSizingTabViewModel BetSizing
        {
            get { return betSizingTab; }
            set
            {
                betSizingTab = value;
                RaisePropertyChanged("BetSizing");
            }
        }

        public FilterGroupsTabViewModel Groups
        {
            get { return groupsTab; }
            set
            {
                groupsTab = value;
                RaisePropertyChanged("Groups");
            }
        }

        public bool IsActionDetailsCollapsed
        {
            get { return isActionDetailsCollapsed; }
            set
            {
                isActionDetailsCollapsed = value;
                RaisePropertyChanged("IsActionDetailsCollapsed");
            }
        }

        public object SelectedTab
        {
            get { return selectedTab; }
            set
            {
                selectedTab = value;
                RaisePropertyChanged("SelectedTab");
            }
        }

        public bool BuildSecondDiagram
        {
            get { return buildSecondDiagram; }
            set
            {
                buildSecondDiagram = value;
                RaisePropertyChanged("BuildSecondDiagram");
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public bool IsEditingBlocked
        {
            get { return isEditingBlocked; }
            set
            {
                isEditingBlocked = value;
                RaisePropertyChanged("IsEditingBlocked");
            }
        }
        
        /// <summary>
        /// Does nothing if the selected tab is not an IUndoRedoScope or its manager has no undo
        /// operations.
        /// </summary>
        public void UndoExecute()
        {
            if (SelectedTab is IUndoRedoScope)
            {
                if (((IUndoRedoScope)SelectedTab).UndoRedoManager.HasUndoOperations)
                    ((IUndoRedoScope)SelectedTab).UndoRedoManager.Undo();
            }
        }

        public void RedoExecute()
        {
            if (SelectedTab is IUndoRedoScope)
            {
                if (((IUndoRedoScope)SelectedTab).UndoRedoManager.HasRedoOperations)
                    ((IUndoRedoScope)SelectedTab).UndoRedoManager.Redo();
            }
        }

        private void InitSaveCommand()
        {
            SaveCommand = new RelayCommand(SaveExecute);
        }

        public ICommand SaveCommand { set; get; }
        public ICommand CloneCommand { set; get; }

        /// <summary>
        /// Each read creates a new command that only switches the name into edit mode.
        /// </summary>
        public ICommand RenameCommand { get { return new RelayCommand(() => IsNameInEditMode = true); } }

        /// <summary>
        /// Uses the parameterless GetModel to build the filter before saving it.
        /// </summary>
        public void SaveExecute()
        {
            GetModel().SaveEntity();
        }
    }
}
