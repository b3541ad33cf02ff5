using Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A preflop action line the report's hands can be filtered by, ticked or not
    /// (ReportHandDataActionFilterViewModel).
    /// </summary>
    public class PreflopActionRowViewModel : ObservableObject
    {
        private bool _isSelected;

        public PreflopActionRowViewModel(PreflopActionRows row, bool isSelected)
        {
            Row = row;
            _isSelected = isSelected;
        }

        public PreflopActionRows Row { get; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
    }

    /// <summary>
    /// A postflop action line of one street, ticked or not.
    /// </summary>
    public class PostflopActionRowViewModel : ObservableObject
    {
        private bool _isSelected;

        public PostflopActionRowViewModel(PostflopActionRows row, bool isSelected)
        {
            Row = row;
            _isSelected = isSelected;
        }

        public PostflopActionRows Row { get; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
    }

    /// <summary>
    /// A preflop situation the player faced (all folded to the big blind ...), ticked or not.
    /// </summary>
    public class PreflopActionFacingViewModel : ObservableObject
    {
        private bool _isSelected;

        public PreflopActionFacingViewModel(PreflopActionFacing action, bool isSelected)
        {
            Action = action;
            _isSelected = isSelected;
        }

        public PreflopActionFacing Action { get; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
    }
}
