/*
 * View model for one street's filter options: it builds a StreetDetailsViewModel and a list of
 * ActionRowViewModels from a StreetFilterOptions model, and GetModel writes them back while
 * dropping default entries. Row inserts and removes run inside undo transactions and push the
 * inverse call onto the shared UndoRedoManager, so an insert records a remove and a remove records
 * an insert at the same index. An empty row is kept at the end of the list for new input. Each
 * collection change re-marks which row is first.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Common;
using static Common.Workflow;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.FilterEditor
{
    public class StreetFilterOptionsViewModel : ViewModelBase<StreetFilterOptions>
    {
        private readonly UndoRedoManager undoRedoManager;

        private Streets street;
        private bool isPreflopStreet;

        private StreetDetailsViewModel streetDetails;
        private ObservableCollection<ActionRowViewModel> actionRows;
        private RelayCommand<ActionRowViewModel> removeActionRowCommand;

        public StreetFilterOptionsViewModel(StreetFilterOptions model, Streets street, UndoRedoManager undoRedoManager)
            : base(model, false)
        {
            this.undoRedoManager = undoRedoManager;
            Street = street;
            IsPreflopStreet = street == Streets.Preflop;
            ActionRows = new ObservableCollection<ActionRowViewModel>();
            ActionRows.CollectionChanged += OnActionRowsCollectionChange;
            RemoveActionRowCommand = new RelayCommand<ActionRowViewModel>(RemoveActionRow);
            // Runs after ActionRows exists and its CollectionChanged handler is attached, because
            // SetModel adds rows and relies on that handler to set IsFirstInList.
            SetModel(model);
        }

        public override void SetModel(StreetFilterOptions model)
        {
            StreetDetails = new StreetDetailsViewModel(model.StreetDetails ?? new StreetDetails(), Street, true);
            // Default rows in the model are skipped, and rows added while loading pass pushUndo
            // false, so loading leaves no undo entries.
            model.ActionRows.Where(x => !x.IsDefault()).ForEach(AddActionRowFromModel);
            AddEmptyActionRow(false);
            UpdateIsFirstInList();
        }

        public override StreetFilterOptions GetModel(StreetFilterOptions model)
        {
            model.Street = Street;
            // Default details are stored as null, which SetModel turns back into a fresh
            // StreetDetails on load.
            model.StreetDetails = StreetDetails.IsDefault ? null : StreetDetails.GetModel();
            // Default rows, such as the trailing empty row, are left out of the saved model.
            model.ActionRows = ActionRows.Where(x => !x.IsDefault).Select(x => x.GetModel()).ToList();

            return model;
        }

        public Streets Street
        {
            get { return street; }
            set { street = value; }
        }

        public bool IsPreflopStreet
        {
            get { return isPreflopStreet; }
            set { isPreflopStreet = value; }
        }

        public StreetDetailsViewModel StreetDetails
        {
            get { return streetDetails; }
            set { streetDetails = value; }
        }

        public ObservableCollection<ActionRowViewModel> ActionRows
        {
            get { return actionRows; }
            set
            {
                actionRows = value;
                RaisePropertyChanged("ActionRows");
            }
        }

        public RelayCommand<ActionRowViewModel> RemoveActionRowCommand
        {
            get { return removeActionRowCommand; }
            set { removeActionRowCommand = value; }
        }

        public void AddEmptyActionRow(bool pushUndo = true)
        {
            AddActionRow(new ActionRowViewModel(new ActionRow(), undoRedoManager, this), pushUndo);
        }

        public void AddActionRow(ActionRowViewModel action, bool pushUndo = true)
        {
            InsertActionRow(ActionRows.Count, action, pushUndo);
        }

        public void InsertActionRow(int index, ActionRowViewModel action, bool pushUndo = true)
        {
            using (new UndoTransaction(undoRedoManager, "InsertActionRow"))
            {
                // The inverse is pushed before the insert and captures this same instance, so undo
                // removes exactly the row added here.
                if(pushUndo)
                    undoRedoManager.Push(svm => svm.RemoveActionRow(action), this);
                ActionRows.Insert(index, action);
            }
        }

        public void RemoveActionRow(ActionRowViewModel action)
        {
            using (new UndoTransaction(undoRedoManager, "RemoveActoinRow"))
            {
                int index = ActionRows.IndexOf(action);
                // A row not in the list is ignored and nothing is pushed to undo.
                if (index == -1)
                    return;
                // The index is captured before removal so undo reinserts the row at its old
                // position.
                undoRedoManager.Push(svm => svm.InsertActionRow(index, action), this);
                action.IsSelected = false;
                ActionRows.Remove(action);
                // Selection moves to the row that took the removed row's place, or to the new last
                // row: removing index 2 of 3 rows leaves 2, so index 2 is out of range and row 1
                // is selected.
                if (index < ActionRows.Count)
                    ActionRows[index].IsSelected = true;
                else if (ActionRows.Count > 0)
                    ActionRows.Last().IsSelected = true;
                action.Actions.ForEach(x => x.IsSelected = false);

                EventAggregator.GetEvent<ActionRowRemoved>().Publish(action);
            }
        }

        public void OnChildRowItemsChanged(ActionRowViewModel actionRow)
        {
            ActionRowViewModel lastActionRow = ActionRows.Last();
            // The last row and the changed row are exempt from this prune; rows removed here
            // bypass RemoveActionRow, so no undo entry is pushed for them.
            ActionRows.RemoveAll(x => x.IsActionsEmpty && lastActionRow != x && x != actionRow);

            // An emptied changed row goes through RemoveActionRow, so its removal can be undone
            // and selection moves on.
            if (actionRow != null && actionRow.IsActionsEmpty)
                RemoveActionRow(actionRow);
            // If the row that was last now has actions, a new empty row is appended without undo,
            // keeping a blank row at the end.
            if(!lastActionRow.IsActionsEmpty) AddActionRow(new ActionRowViewModel(new ActionRow(), undoRedoManager, this), false);
        }

        public void UpdateIsFirstInList()
        {
            // Clearing every flag first ensures only the current first row ends up marked.
            ActionRows.ForEach(x => x.IsFirstInList = false);
            ActionRowViewModel firstActionRow = ActionRows.FirstOrDefault();
            if (firstActionRow != null)
                firstActionRow.IsFirstInList = true;
        }

        private void OnActionRowsCollectionChange(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateIsFirstInList();
        }

        private void AddActionRowFromModel(ActionRow actionRow)
        {
            AddActionRow(new ActionRowViewModel(actionRow, undoRedoManager, this), false);
        }
    }
}
