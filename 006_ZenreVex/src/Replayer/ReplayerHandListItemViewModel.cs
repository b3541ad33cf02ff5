using Common;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// A hand of the replayer's hand list as the list shows it, with its mark.
    /// </summary>
    public class ReplayerHandListItemViewModel : ObservableObject
    {
        private bool isMarked;

        public ReplayerHandListItem Model { get; set; }

        public bool IsMarked
        {
            get { return this.isMarked; }
            set
            {
                this.isMarked = value;
                this.RaisePropertyChanged("IsMarked");
            }
        }
    }
}
