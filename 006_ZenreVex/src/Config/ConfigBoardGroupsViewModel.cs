/*
 * Edits which saved filter groups apply on the flop, turn and river. SetModel turns each street's
 * stored list into FilterGroup entities, passes them through NotNull, and wraps the result in a
 * SelectedFilterGroupsViewModel. GetModel reduces each street's selection back to a list of Ids.
 * AvailableGroups is shared by all three streets.
 */
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.FilterEditor;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    public class ConfigBoardGroupsViewModel : ConfigViewModelBase<ConfigBoardGroups>
    {
        /// <summary>
        /// Unlike the three street lists, this is not rebuilt by SetModel, so loading another model
        /// keeps the same instance of available groups.
        /// </summary>
        private AvailableFilterGroupsViewModel _availableGroups;
        private SelectedFilterGroupsViewModel _flopGroups;   
        private SelectedFilterGroupsViewModel _turnGroups;  
        private SelectedFilterGroupsViewModel _riverGroups; 

        public ConfigBoardGroupsViewModel(ConfigBoardGroups model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
            // The saved filter groups, from which the streets' groups are chosen.
            AvailableGroups = new AvailableFilterGroupsViewModel(new UndoRedoManager());
        }

        /// <summary>
        /// Each street gets its own UndoRedoManager, so undo on the flop list never touches turn or
        /// river. AvailableGroups is set by the constructor.
        /// </summary>
        public override void SetModel(ConfigBoardGroups model)
        {
            // Whatever NotNull leaves out never reaches the view model, so the next GetModel
            // writes the street's list without it.
            FlopGroups = new SelectedFilterGroupsViewModel(model.FlopGroups.GetEntities<FilterGroup>().NotNull().ToList(),
                new UndoRedoManager(), x => new FilterGroupViewModel(x));
            TurnGroups = new SelectedFilterGroupsViewModel(model.TurnGroups.GetEntities<FilterGroup>().NotNull().ToList(),
                new UndoRedoManager(), x => new FilterGroupViewModel(x));
            RiverGroups = new SelectedFilterGroupsViewModel(model.RiverGroups.GetEntities<FilterGroup>().NotNull().ToList(),
                new UndoRedoManager(), x => new FilterGroupViewModel(x));
        }

        /// <summary>
        /// Requires SetModel to have run first; otherwise FlopGroups is null and the first line
        /// throws.
        /// </summary>
        public override ConfigBoardGroups GetModel(ConfigBoardGroups model)
        {
            // Only Ids are stored, so the model refers to groups by identity; for example, a flop
            // selection holding groups with Ids 3 and 7 is saved as FlopGroups = [3, 7], in the
            // order GetModel returns them.
            model.FlopGroups = FlopGroups.GetModel().Select(x => x.Id).ToList();
            model.TurnGroups = TurnGroups.GetModel().Select(x => x.Id).ToList();
            model.RiverGroups = RiverGroups.GetModel().Select(x => x.Id).ToList();
            return model;
        }

        public AvailableFilterGroupsViewModel AvailableGroups
        {
            get { return _availableGroups; }
            set
            {
                _availableGroups = value;
                RaisePropertyChanged("AvailableGroups");
            }
        }

        public SelectedFilterGroupsViewModel FlopGroups
        {
            get { return _flopGroups; }
            set
            {
                _flopGroups = value;
                RaisePropertyChanged("FlopGroups");
            }
        }

        public SelectedFilterGroupsViewModel TurnGroups
        {
            get { return _turnGroups; }
            set
            {
                _turnGroups = value;
                RaisePropertyChanged("TurnGroups");
            }
        }

        public SelectedFilterGroupsViewModel RiverGroups
        {
            get { return _riverGroups; }
            set
            {
                _riverGroups = value;
                RaisePropertyChanged("RiverGroups");
            }
        }
    }
}
