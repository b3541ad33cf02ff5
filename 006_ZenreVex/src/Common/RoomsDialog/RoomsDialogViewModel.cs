using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Common.RoomsDialog
{
    /// <summary>
    /// Picks rooms: every room is listed, those of the model start selected. GetModel returns the
    /// selected rooms; WasSelectionChanged tells whether the user changed any of them.
    /// </summary>
    public class RoomsDialogViewModel : ViewModelBase<List<Rooms>>, ISelectableEntityViewModelObserver<Rooms>
    {
        public ObservableCollection<SelectableEntityViewModel<Rooms>> Rooms { get; } = new ObservableCollection<SelectableEntityViewModel<Rooms>>();

        public bool WasSelectionChanged { get; private set; }

        public RoomsDialogViewModel(List<Rooms> selectedRooms, bool setModel = true, object parent = null)
            : base(selectedRooms, setModel, parent)
        {
        }

        public override void SetModel(List<Rooms> model)
        {
            Rooms.Clear();
            foreach (Rooms room in RoomsHelper.AllRooms)
                Rooms.Add(new SelectableEntityViewModel<Rooms>(room, model.Contains(room), this));
        }

        public override List<Rooms> GetModel(List<Rooms> model)
        {
            return Rooms.Where(x => x.IsSelected).Select(x => x.Entity).ToList();
        }

        public void OnSelectedChanged(SelectableEntityViewModel<Rooms> item)
        {
            WasSelectionChanged = true;
        }
    }
}
