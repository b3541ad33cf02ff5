/*
 * Edits which filter groups a Filter uses, kept in two lists: postflop groups and board groups.
 * SetModel turns the filter's id lists into FilterGroup entities and wraps each list in a
 * SelectedFilterGroupsViewModel that shares this tab's UndoRedoManager. GetModel writes the ids
 * back in list order. IsDefault is true while both lists are empty and is checked again whenever
 * either list changes. Selecting the tab raises the Selected event.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    public class FilterGroupsTabViewModel : global::Common.ViewModelBase<Filter>, ISelectable, IUndoRedoScope
    {
        public FilterGroupsTabViewModel(Filter model, UndoRedoManager undoRedoManager)
            : base(model, false)
        {
            // This has to be assigned before SetModel, because SetModel passes the manager to both
            // lists; otherwise they would receive the field's null default.
            UndoRedoManager = undoRedoManager;
            SetModel(model);
            // The saved filter groups, from which the postflop and board groups are chosen.
            AvailableGroups = new AvailableFilterGroupsViewModel(new UndoRedoManager());
        }

        private UndoRedoManager _undoRedoManager;

        private AvailableFilterGroupsViewModel _availableGroups;
        private SelectedFilterGroupsViewModel _postflopGroups;
        private SelectedFilterGroupsViewModel _boardGroups;

        private bool _isSelected;
        private bool _isDefault;

        /// <summary>
        /// Starts with an empty handler, so Selected can be raised without a null check.
        /// </summary>
        public event Action<FilterGroupsTabViewModel> Selected = x => { };

        public UndoRedoManager UndoRedoManager
        {
            get => _undoRedoManager;
            set => _undoRedoManager = value;
        }

        public override void SetModel(Filter model)
        {
            // Ids are resolved to entities once here; the view model then holds the entity list,
            // not the ids.
            PostflopGroups = new SelectedFilterGroupsViewModel(model.GroupsIds.GetEntities<FilterGroup>().ToList(), UndoRedoManager, null);

            BoardGroups = new SelectedFilterGroupsViewModel(model.BoardGroupsIds.GetEntities<FilterGroup>().ToList(), UndoRedoManager, null);

            // Computed once from the loaded lists before the handlers are attached; from then on,
            // collection changes keep it up to date.
            UpdateIsDefault();

            PostflopGroups.Items.CollectionChanged += ItemsCollectionChanged;
            BoardGroups.Items.CollectionChanged += ItemsCollectionChanged;
        }

        public override Filter GetModel(Filter model)
        {
            // Replaces the stored id lists entirely; for example, removing one of three postflop
            // groups leaves a list of two ids.
            model.GroupsIds = PostflopGroups.GetModel().Select(x => x.Id).ToList();
            model.BoardGroupsIds = BoardGroups.GetModel().Select(x => x.Id).ToList();

            return model;
        }

        public AvailableFilterGroupsViewModel AvailableGroups
        {
            get => _availableGroups;
            set
            {
                _availableGroups = value;
                RaisePropertyChanged("AvailableGroups");
            }
        }

        public SelectedFilterGroupsViewModel PostflopGroups
        {
            get => _postflopGroups;
            set
            {
                _postflopGroups = value;
                RaisePropertyChanged("PostflopGroups");
            }
        }

        public SelectedFilterGroupsViewModel BoardGroups
        {
            get => _boardGroups;
            set
            {
                _boardGroups = value;
                RaisePropertyChanged("BoardGroups");
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                var changed = _isSelected != value;
                _isSelected = value;

                // Selected fires only when the value changes from false to true, while
                // PropertyChanged is raised on every assignment.
                if (changed && value)
                    Selected(this);

                RaisePropertyChanged("IsSelected");
            }
        }

        public bool IsDefault
        {
            get => _isDefault;
            set
            {
                _isDefault = value;
                RaisePropertyChanged("IsDefault");
            }
        }

        private void UpdateIsDefault()
        {
            // For example, one board group and no postflop groups gives false.
            IsDefault = BoardGroups.Items.Count == 0 && PostflopGroups.Items.Count == 0;
        }

        private void ItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateIsDefault();
        }
    }
}
