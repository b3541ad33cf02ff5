/*
 * Mirrors a TournamentInfoFilter as four RangeViewModels, a bounty flag and an optional room. Each
 * range gets this object as its observer, so a change to a range calls OnRangeChanged. The class
 * also listens to its own PropertyChanged, so any setter leads to the same call. Either path
 * builds a filter with GetModel and passes it to the observer. SetModel raises the suspend flag
 * while it assigns, so loading a model sends nothing.
 */
using System.ComponentModel;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Screen state for the tournament part of a report filter. Any change, of a flag or of one of
    /// the ranges, sends the rebuilt filter to the observer.
    /// </summary>
    public class TournamentInfoFilterViewModel : global::Common.ViewModelBase<TournamentInfoFilter>, IRangeChangedObserver
    {
        private readonly ITournamentFilterChangedObserver _filterChangedObserver;
        /// <summary>
        /// True only while SetModel is assigning. It stops each assignment from sending a
        /// half-built filter.
        /// </summary>
        private bool _suspended;
        private RangeViewModel _buyIn;
        private RangeViewModel _initialStacksizeInBb;
        private RangeViewModel _tableSize;
        private RangeViewModel _totalPlayers;
        private bool _hasBounty;
        private Rooms? _room;

        public TournamentInfoFilterViewModel(TournamentInfoFilter model, ITournamentFilterChangedObserver filterChangedObserver) : base(model)
        {
            _filterChangedObserver = filterChangedObserver;
            // Listening to its own event routes every property setter through OnRangeChanged.
            PropertyChanged += OnPropertyChanged;
        }

        public RangeViewModel BuyIn
        {
            get { return _buyIn; }
            set
            {
                _buyIn = value;
                RaisePropertyChanged(nameof(BuyIn));
            }
        }

        public RangeViewModel InitialStacksizeInBb
        {
            get { return _initialStacksizeInBb; }
            set
            {
                _initialStacksizeInBb = value;
                RaisePropertyChanged(nameof(InitialStacksizeInBb));
            }
        }

        public RangeViewModel TableSize
        {
            get { return _tableSize; }
            set
            {
                _tableSize = value;
                RaisePropertyChanged(nameof(TableSize));
            }
        }

        public RangeViewModel TotalPlayers
        {
            get { return _totalPlayers; }
            set
            {
                _totalPlayers = value;
                RaisePropertyChanged(nameof(TotalPlayers));
            }
        }

        public bool HasBounty
        {
            get { return _hasBounty; }
            set
            {
                _hasBounty = value;
                RaisePropertyChanged(nameof(HasBounty));
            }
        }

        public Rooms? Room
        {
            get { return _room; }
            set
            {
                _room = value;
                RaisePropertyChanged(nameof(Room));
            }
        }

        public override void SetModel(TournamentInfoFilter model)
        {
            // Without this flag, each of the six assignments below would raise PropertyChanged and
            // send a filter built from partly replaced ranges.
            _suspended = true;

            BuyIn = new RangeViewModel(model.BuyIn, this);
            InitialStacksizeInBb = new RangeViewModel(model.InitialStacksizeInBb, this);
            // TableSize is the only range that may not extend to right infinity.
            TableSize = new RangeViewModel(model.TableSize, this) {IsRightInfinityPossible = false};
            TotalPlayers = new RangeViewModel(model.TotalPlayers, this);
            HasBounty = model.HasBounty;
            Room = model.Room;

            _suspended = false;
        }

        /// <summary>
        /// Reads all four ranges, so SetModel must have run first, or they are null.
        /// </summary>
        public override TournamentInfoFilter GetModel(TournamentInfoFilter model)
        {
            model.BuyIn = BuyIn.GetModel();
            model.InitialStacksizeInBb = InitialStacksizeInBb.GetModel();
            model.TableSize = TableSize.GetModel();
            model.TotalPlayers = TotalPlayers.GetModel();
            model.HasBounty = HasBounty;
            model.Room = Room;

            return model;
        }

        public void OnRangeChanged(Range range)
        {
            // The range argument is ignored, and the whole filter is rebuilt. With no observer,
            // nothing happens.
            _filterChangedObserver?.OnTournamentFilterChanged(GetModel());
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Passes null to reuse the range path. While suspended, property changes are dropped.
            if (!_suspended) OnRangeChanged(null);
        }
    }
}
