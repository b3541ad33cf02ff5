/*
 * Presents a Filter as four per-street option view models (preflop, flop, turn, river), tracks
 * which action and action row are selected across them, and writes them back into a Filter.
 * SetModel builds the street view models from the model. GetModel rebuilds model.Streets from
 * them, keeping only streets that are not default. Selection arrives through event-aggregator
 * messages or OnSelectionInitiated; handlers check Contains first so messages about items outside
 * this tab are ignored. IsDefault is recomputed whenever street details or actions change, except
 * while SetModel is running.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.FilterEditor
{
    public class FilterActionTabViewModel : ViewModelBase<Filter>, ISelectable, ISelectionScope, IUndoRedoScope
    {
        /// <summary>
        /// The handlers subscribed here and both Contains overloads dereference all four street
        /// view models, so SetModel must have run, either here via setModel or later, before any of
        /// these events arrive.
        /// </summary>
        public FilterActionTabViewModel(Filter model, UndoRedoManager undoRedoManager, bool setModel, object parent)
            : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            Workflow.EventAggregator.GetEvent<ActionRowSelected>().Subscribe(OnActionRowSelectionInitiated);
            Workflow.EventAggregator.GetEvent<ActionRowUnselected>().Subscribe(OnActionRowSelected);
            Workflow.EventAggregator.GetEvent<ActionInFilterSelected>().Subscribe(OnActionSelectionInitiated);
            Workflow.EventAggregator.GetEvent<ActionInFilterUnselected>().Subscribe(OnActionSelected);
            // ActionAdded goes to whichever OnActionAdded overload matches its payload type; both
            // overloads only recheck IsDefault.
            Workflow.EventAggregator.GetEvent<ActionAdded>().Subscribe(OnActionAdded);
            Workflow.EventAggregator.GetEvent<ActionRemoved>().Subscribe(OnActionRemoved);
            // A removed row is routed to the row overload of OnActionAdded, because a removal can
            // also change whether the whole tab is default.
            Workflow.EventAggregator.GetEvent<ActionRowRemoved>().Subscribe(OnActionAdded);
            if (setModel)
                SetModel(model);
        }

        private UndoRedoManager undoRedoManager = null;

        /// <summary>
        /// Set during SetModel so CheckIsDefault does nothing until all four streets exist, then
        /// IsDefault is computed once at the end.
        /// </summary>
        private bool isInitializing;
        private bool isSelected = false;
        private bool isStreetsOr;
        private bool isDefault;

        private StreetFilterOptionsViewModel preflopOptions;
        private StreetFilterOptionsViewModel flopOptions;
        private StreetFilterOptionsViewModel turnOptions;
        private StreetFilterOptionsViewModel riverOptions;

        private ActionInFilterViewModel selectedAction;
        private ActionRowViewModel selectedActionRow;
        private StreetFilterOptionsViewModel selectedStreet;


        public UndoRedoManager UndoRedoManager
        {
            get { return this.undoRedoManager; }
            set { this.undoRedoManager = value; }
        }

        public event Action<FilterActionTabViewModel> Selected = delegate {  };

        public override void SetModel(Filter model)
        {
            this.isInitializing = true;

            // A street absent from the model gets empty options, so after SetModel none of the
            // four street properties is null.
            PreflopOptions = new StreetFilterOptionsViewModel(
                model.GetStreetOptions(Streets.Preflop) ?? new StreetFilterOptions(),
                Streets.Preflop,
                UndoRedoManager);
            FlopOptions = new StreetFilterOptionsViewModel(
                model.GetStreetOptions(Streets.Flop) ?? new StreetFilterOptions(),
                Streets.Flop,
                UndoRedoManager);

            TurnOptions = new StreetFilterOptionsViewModel(
                model.GetStreetOptions(Streets.Turn) ?? new StreetFilterOptions(),
                Streets.Turn,
                UndoRedoManager);
            RiverOptions = new StreetFilterOptionsViewModel(
                model.GetStreetOptions(Streets.River) ?? new StreetFilterOptions(),
                Streets.River,
                UndoRedoManager);

            // A change in any one street's details triggers a recheck over all four streets, since
            // IsDefault depends on all of them together.
            PreflopOptions.StreetDetails.IsDefaultChanged += CheckIsDefault;
            FlopOptions.StreetDetails.IsDefaultChanged += CheckIsDefault;
            TurnOptions.StreetDetails.IsDefaultChanged += CheckIsDefault;
            RiverOptions.StreetDetails.IsDefaultChanged += CheckIsDefault;

            IsStreetsOr = model.IsStreetsOR;

            this.isInitializing = false;
            CheckIsDefault();
        }

        /// <summary>
        /// Mutates and returns the passed model: Streets is cleared, then refilled in preflop,
        /// flop, turn, river order, skipping each street whose options report IsDefault(). For
        /// example, if only the flop has settings, Streets ends with a single entry and the other
        /// three are omitted.
        /// </summary>
        public override Filter GetModel(Filter model)
        {
            StreetFilterOptions streetFilterOptions;
            StreetFilterOptions tmp;

            model.Streets.Clear();

            tmp = PreflopOptions.GetModel();
            if (!tmp.IsDefault()) model.Streets.Add(tmp);

            tmp = FlopOptions.GetModel();
            if (!tmp.IsDefault()) model.Streets.Add(tmp);

            streetFilterOptions = TurnOptions.GetModel();
            if(!streetFilterOptions.IsDefault()) model.Streets.Add(streetFilterOptions);

            tmp = RiverOptions.GetModel();
            if (!tmp.IsDefault()) model.Streets.Add(tmp);

            model.IsStreetsOR = IsStreetsOr;

            return model;
        }

        /// <summary>
        /// Selected fires only on a false-to-true transition, so setting true twice raises it once,
        /// while PropertyChanged is raised on every set.
        /// </summary>
        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                var changed = value != this.isSelected;
                this.isSelected = value;

                if (changed && value)
                {
                    Selected(this);
                }

                RaisePropertyChanged("IsSelected");
            }
        }

        public bool IsStreetsOr
        {
            get { return this.isStreetsOr; }
            set
            {
                this.isStreetsOr = value;
                RaisePropertyChanged("IsStreetsOr");
            }
        }

        public bool IsDefault
        {
            get { return this.isDefault; }
            set
            {
                this.isDefault = value;
                RaisePropertyChanged("IsDefault");
            }
        }

        public StreetFilterOptionsViewModel PreflopOptions
        {
            get { return this.preflopOptions; }
            set
            {
                this.preflopOptions = value;
                RaisePropertyChanged("PreflopOptions");
            }
        }

        public StreetFilterOptionsViewModel FlopOptions
        {
            get { return this.flopOptions; }
            set
            {
                this.flopOptions = value;
                RaisePropertyChanged("FlopOptions");
            }
        }

        public StreetFilterOptionsViewModel TurnOptions
        {
            get { return this.turnOptions; }
            set
            {
                this.turnOptions = value;
                RaisePropertyChanged("TurnOptions");
            }
        }

        public StreetFilterOptionsViewModel RiverOptions
        {
            get { return this.riverOptions; }
            set
            {
                this.riverOptions = value;
                RaisePropertyChanged("RiverOptions");
            }
        }

        public ActionInFilterViewModel SelectedAction
        {
            get { return this.selectedAction; }
            set
            {
                this.selectedAction = value;
                RaisePropertyChanged("SelectedAction");
            }
        }

        /// <summary>
        /// The equality guard means the notification and the SelectedStreet update happen only on a
        /// real change. Setting null also clears SelectedStreet.
        /// </summary>
        public ActionRowViewModel SelectedActionRow
        {
            get { return this.selectedActionRow; }
            set
            {
                if(value == this.selectedActionRow) return;

                this.selectedActionRow = value;
                RaisePropertyChanged("SelectedActionRow");

                SelectStreet(value);
            }
        }

        public StreetFilterOptionsViewModel SelectedStreet
        {
            get { return this.selectedStreet; }
            set
            {
                this.selectedStreet = value;
                RaisePropertyChanged("SelectedStreet");
            }
        }


        /// <summary>
        /// Selecting an action also selects the row that holds it. If no row here holds the action,
        /// GetParentActionRow returns null and the current row selection is cleared. Sources of any
        /// other type are ignored.
        /// </summary>
        public void OnSelectionInitiated(SelectionInitiatedArgs args)
        {
            switch (args.Source)
            {
                case ActionInFilterViewModel action:
                    SelectAction(action);
                    SelectActionRow(GetParentActionRow(action));

                    break;
                case ActionRowViewModel actionRow:
                    SelectActionRow(actionRow);

                    break;
            }
        }


        /// <summary>
        /// Does nothing when the action is already the selected one. Otherwise it deselects the
        /// previous action, stores the new one and marks it selected unless it is null or already
        /// flagged. Passing null just clears the selection.
        /// </summary>
        public void SelectAction(ActionInFilterViewModel action)
        {
            switch (action)
            {
                case var _ when action == SelectedAction:
                    break;

                default:
                    if (SelectedAction != null) SelectedAction.IsSelected = false;
                    SelectedAction = action;

                    if(action is null || action.IsSelected) break;

                    action.IsSelected = true;

                    break;
            }
        }

        /// <summary>
        /// Mirrors SelectAction for rows; because it assigns through the SelectedActionRow setter,
        /// the selected street follows the row, or becomes null with it.
        /// </summary>
        public void SelectActionRow(ActionRowViewModel actionRow)
        {
            switch (actionRow)
            {
                case var _ when actionRow == SelectedActionRow:
                    break;
                    
                default:
                    if (SelectedActionRow != null) SelectedActionRow.IsSelected = false;
                    SelectedActionRow = actionRow;

                    if(actionRow is null || actionRow.IsSelected) break;

                    actionRow.IsSelected = true;

                    break;
            }
        }

        /// <summary>
        /// Searches the streets in preflop, flop, turn, river order and returns the first row whose
        /// Actions holds the action, or null if none does.
        /// </summary>
        public ActionRowViewModel GetParentActionRow(ActionInFilterViewModel action)
        {
            var result =
                PreflopOptions.ActionRows.FirstOrDefault(x => x.Actions.Contains(action)) ??
                FlopOptions.ActionRows.FirstOrDefault(x => x.Actions.Contains(action)) ??
                TurnOptions.ActionRows.FirstOrDefault(x => x.Actions.Contains(action));
            result = result ?? RiverOptions.ActionRows.FirstOrDefault(x => x.Actions.Contains(action));

            return result;
        }

        /// <summary>
        /// True if any street's ActionRows holds the row; the aggregator handlers use this to
        /// ignore rows belonging to other tabs.
        /// </summary>
        public bool Contains(ActionRowViewModel actionRow)
        {
            return
                PreflopOptions.ActionRows.Contains(actionRow) ||
                FlopOptions.ActionRows.Contains(actionRow) ||
                TurnOptions.ActionRows.Contains(actionRow) ||
                RiverOptions.ActionRows.Contains(actionRow);
        }

        public bool Contains(ActionInFilterViewModel action)
        {
            return
                PreflopOptions.ActionRows.Any(x => x.Actions.Contains(action)) ||
                FlopOptions.ActionRows.Any(x => x.Actions.Contains(action)) ||
                TurnOptions.ActionRows.Any(x => x.Actions.Contains(action)) ||
                RiverOptions.ActionRows.Any(x => x.Actions.Contains(action));
        }


        /// <summary>
        /// The tab is default only when every row in every street has zero actions and every
        /// street's details are default. Empty rows still count as default, but a single action in
        /// one river row makes IsDefault false.
        /// </summary>
        private void CheckIsDefault()
        {
            if(this.isInitializing) return;

            IsDefault = PreflopOptions.ActionRows.All(x => x.Actions.Count == 0) && PreflopOptions.StreetDetails.IsDefault &&
                        FlopOptions.ActionRows.All(x => x.Actions.Count == 0) && FlopOptions.StreetDetails.IsDefault &&
                        TurnOptions.ActionRows.All(x => x.Actions.Count == 0) && TurnOptions.StreetDetails.IsDefault &&
                        RiverOptions.ActionRows.All(x => x.Actions.Count == 0) && RiverOptions.StreetDetails.IsDefault;
        }

        /// <summary>
        /// The row's Parent is cast to a street view model, so a row whose Parent is another type
        /// throws InvalidCastException. A null row yields a null street.
        /// </summary>
        private void SelectStreet(ActionRowViewModel a)
        {
            SelectedStreet = (StreetFilterOptionsViewModel) a?.Parent;
        }

        /// <summary>
        /// Only selects rows this tab contains, so rows selected in other tabs are ignored.
        /// </summary>
        private void OnActionRowSelectionInitiated(ActionRowViewModel a)
        {
            if (Contains(a))
            {
                SelectActionRow(a);
            }
        }

        /// <summary>
        /// Same containment check for actions; the action's row is not selected here, unlike in
        /// OnSelectionInitiated.
        /// </summary>
        private void OnActionSelectionInitiated(ActionInFilterViewModel a)
        {
            if(Contains(a))
            {
                SelectAction(a);
            }
        }


        /// <summary>
        /// Handles the unselect message. Selection is cleared only if the unselected action is the
        /// current one, so unselecting some other action leaves the selection intact.
        /// </summary>
        private void OnActionSelected(ActionInFilterViewModel a)
        {
            if (SelectedAction == a)
            {
                SelectAction(null);
            }
        }

        /// <summary>
        /// Row counterpart of OnActionSelected; clearing the row also clears SelectedStreet through
        /// the setter.
        /// </summary>
        private void OnActionRowSelected(ActionRowViewModel a)
        {
            if (SelectedActionRow == a)
            {
                SelectActionRow(null);
            }
        }

        private void OnActionAdded(ActionRowViewModel a)
        {
            CheckIsDefault();
        }

        /// <summary>
        /// Adding an action can turn a default tab non-default, so the default state is recomputed.
        /// </summary>
        private void OnActionAdded(ActionInFilterViewModel a)
        {
            CheckIsDefault();
        }

        /// <summary>
        /// Removing the last action may make the tab default again, so it is rechecked here.
        /// </summary>
        private void OnActionRemoved(ActionInFilterViewModel a)
        {
            CheckIsDefault();
        }
    }
}
