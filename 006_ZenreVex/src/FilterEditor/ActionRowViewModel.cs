/*
 * Wraps an ActionRow model's actions in child view models for editing. Adds and removes go through
 * InsertAction and RemoveAction. Each of these records the opposite call as an undo step, moves
 * the selection and publishes an event. The collection-changed handler refreshes IsActionsEmpty
 * and, outside loading, tells the enclosing street options view model that the row changed.
 * SetModel loads with isLoadingModel set, so loaded actions record no undo, are not auto-selected
 * and do not notify the street.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using static Common.Workflow;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    public class ActionRowViewModel : ViewModelBase<ActionRow>, ISelectable
    {
        private readonly UndoRedoManager undoManager;
        /// <summary>
        /// True only while SetModel runs. It stops auto-selection of inserted actions and the
        /// street notification.
        /// </summary>
        private bool isLoadingModel;
        private ObservableCollection<ActionInFilterViewModel> actions;
        private bool isSelected;
        private bool actionsEmpty;
        private bool isFirstInList;

        public ActionRowViewModel(ActionRow model, UndoRedoManager undoManager, object parent)
            : base(model, false, parent)
        {
            this.undoManager = undoManager;
            Actions = new ObservableCollection<ActionInFilterViewModel>();
            Actions.CollectionChanged += ActionsOnCollectionChanged;
            AddNewActionCommand = new RelayCommand<FilterActionTypes>(AddEmptyAction);
            RemoveActionCommand = new RelayCommand<ActionInFilterViewModel>(x => RemoveAction(x));
            // SetModel runs after the handler is attached, so loading still updates
            // IsActionsEmpty.
            SetModel(model);
        }

        public override void SetModel(ActionRow model)
        {
            isLoadingModel = true;

            // Loaded actions are appended with pushUndo false, so loading a model adds nothing to
            // the undo history.
            model.Actions.ForEach(x => AddAction(new ActionInFilterViewModel(x, true, this), false));

            isLoadingModel = false;
        }

        public override ActionRow GetModel(ActionRow model)
        {
            // Replaces the model's action list with the current view models' models, in display
            // order.
            model.Actions = Actions.Select(x => x.GetModel()).ToList();

            return model;
        }

        public ObservableCollection<ActionInFilterViewModel> Actions
        {
            get { return actions; }
            set
            {
                actions = value;
                RaisePropertyChanged( "Actions" );
            }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                // Events are published only on a real change. Setting the same value still raises
                // PropertyChanged but publishes nothing.
                bool changed = isSelected != value;
                isSelected = value;
                RaisePropertyChanged("IsSelected");

                if (changed && value)
                    EventAggregator.GetEvent<ActionRowSelected>().Publish(this);

                if (changed && !value)
                    EventAggregator.GetEvent<ActionRowUnselected>().Publish(this);
            }
        }

        public bool IsActionsEmpty
        {
            get
            {
                // Read from the live collection, not from actionsEmpty. The setter is used only to
                // raise the change notification.
                return Actions.Count == 0;
            }

            set
            {
                actionsEmpty = value;
                RaisePropertyChanged("IsActionsEmpty");
            }
        }

        public bool IsDefault
        {
            get
            {
                return IsActionsEmpty;
            }
        }

        public bool IsFirstInList
        {
            get { return isFirstInList; }
            set
            {
                isFirstInList = value;
                RaisePropertyChanged( "IsFirstInList" );
            }
        }

        public RelayCommand<FilterActionTypes> AddNewActionCommand { get; set; }
        public RelayCommand<ActionInFilterViewModel> RemoveActionCommand { get; set; }

        public void AddAction( ActionInFilterViewModel action, bool pushUndo = true )
        {
            // Inserting at Count places the action after the last one.
            InsertAction( Actions.Count, action, pushUndo );
        }

        public void InsertAction( int index, ActionInFilterViewModel action, bool pushUndo = true )
        {
            using (new UndoTransaction(undoManager, "InsertActoin"))
            {
                // The undo step removes this same action instance, reversing the insert.
                if (pushUndo)
                    undoManager.Push(new UndoRedoOperation<ActionRowViewModel>(x => x.RemoveAction(action)), this, "");

                Actions.Insert(index, action);

                // A newly added action becomes selected unless the row is loading its model.
                if (!isLoadingModel && !action.IsSelected)
                    action.IsSelected = true;

                EventAggregator.GetEvent<ActionAdded>().Publish( action );
            }
        }

        public void RemoveAction(ActionInFilterViewModel action)
        {
            using (new UndoTransaction(undoManager, "RemoveActoin"))
            {
                // Taken before removal so the undo step can reinsert the action at its old
                // position.
                int index = Actions.IndexOf(action);

                action.IsSelected = false;
                undoManager.Push(new UndoRedoOperation<ActionRowViewModel>(x => x.InsertAction(index, action, true)), this, "");

                Actions.Remove(action);

                // The action that slid into the removed one's place gets the selection, or else
                // the new last one. With 3 actions, removing index 2 leaves 2, so the action at
                // index 1 is selected. Removing the only action selects nothing.
                if (Actions.Count > index)
                    Actions[index].IsSelected = true;
                else if (Actions.Count > 0)
                    Actions.Last().IsSelected = true;

                EventAggregator.GetEvent<ActionRemoved>().Publish(action);
            }
        }

        private void AddEmptyAction(FilterActionTypes type)
        {
            // Builds the model from the chosen type through FilterActionTypesHelper. It is added
            // via AddAction, so the add is undoable and the new action gets selected.
            AddAction(new ActionInFilterViewModel(new ActionInFilter(FilterActionTypesHelper.GetActionType(type),
                FilterActionTypesHelper.IsPlayersAction(type), null), true, this));
        }

        private void ActionsOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // A row loading its model is not in its street's rows yet; the street adds it and its
            // blank row itself.
            if (!isLoadingModel)
                ViewModelTreeHelper.FindParent<StreetFilterOptionsViewModel>(this).OnChildRowItemsChanged( this );

            // Runs on every change, loading included, so bindings to IsActionsEmpty and
            // IsDefault-style checks see the current state.
            IsActionsEmpty = Actions.Count == 0;
        }
    }
}
