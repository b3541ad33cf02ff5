using Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The choice of the popup assigned to a cell: the id of the chosen popup, 0 when none.
    /// </summary>
    public class AssignedPopupDialogViewModel : ObservableObject
    {
        private int assigenPopupId;

        public AssignedPopupDialogViewModel(int assignedPopupId)
        {
            assigenPopupId = assignedPopupId;
        }

        public int AssigenPopupId
        {
            get { return assigenPopupId; }
            set
            {
                assigenPopupId = value;
                RaisePropertyChanged(nameof(AssigenPopupId));
            }
        }
    }
}
