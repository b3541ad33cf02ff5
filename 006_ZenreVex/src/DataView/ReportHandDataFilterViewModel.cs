/*
 * Exposes a ReportHandDataFilter as bindable view-model state and rebuilds a filter from that
 * state whenever any of it changes. SetModel copies the model's scalar fields into properties and
 * wraps its ranges, preflop range, action filter and position sets in child view models; GetModel
 * writes everything back into a given filter. Every property setter raises PropertyChanged, which
 * the class handles itself, and the range view models receive this instance as their range-changed
 * observer. Both paths end in OnRangeChanged, which builds a filter and passes it to FilterChanged
 * and the injected observer. The _suspended flag mutes that path while SetModel loads a model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.FilterEditor;
using ZenreVex.Poker;
using ZenreVex.Poker.Entities;
using ZenreVex.PopupHudEditor;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Implements IRangeChangedObserver so the RangeViewModel children built in SetModel can report
    /// edits through OnRangeChanged.
    /// </summary>
    public class ReportHandDataFilterViewModel : global::Common.ViewModelBase<ReportHandDataFilter>, IRangeChangedObserver
    {
        /// <summary>
        /// May be null: OnRangeChanged calls it with a null-conditional, so only FilterChanged
        /// subscribers are told in that case.
        /// </summary>
        private readonly IReportHandDataFilterChangedObserver _filterChangedObserver;
        /// <summary>
        /// True only while SetModel runs; ModelOnPropertyChanged checks it to skip the filter
        /// rebuild that each setter would otherwise trigger.
        /// </summary>
        private bool _suspended;
        private readonly List<int> _availableDistancesToFish;
        private readonly List<int> _availableDaytimeHours;
        private List<Rooms?> _availableRooms;
        private Rooms? _room;
        private RangeViewModel _fishCount;
        private RangeViewModel _bbAmount;
        private bool _isZoom;
        private bool _isCap;
        private bool _isRegularTable;
        private bool _isLimit;
        private bool _isPotLimit;
        private bool _isNoLimit;
        private bool _isOmaha;
        private RangeViewModel _playersInHand;
        private RangeViewModel _tableSize;
        private RangeViewModel _initialStacksize;
        private bool? _wentToShowdown;
        private int? _distanceToFish;
        private RangeViewModel _fishVpip;
        private RangeViewModel _currentSessionLengthMinutes;
        private PreflopRangeDialogViewModel _preflopRange;
        private bool _wonHand;
        private bool _someonePostedBlindsOutOfQueue;
        private ReportHandDataActionFilterViewModel _actionFilter;
        private PositionsDialogViewModel _positions;
        private PositionsDialogViewModel _positionsOfFirstRaiser;
        private bool _isInPositionFlop;
        private bool _isOutOfPositionFlop;
        /// <summary>
        /// Start hour of the date-played window; together with _datePlayedHourRight it is copied to
        /// and from the model unchanged, with no ordering or 0 to 23 check here.
        /// </summary>
        private int _datePlayedHourLeft;
        private int _datePlayedHourRight;
        private bool _hasStraddle;
        private bool _hasNoStraddle;

        /// <summary>
        /// Raised with the newly built filter on every unsuspended property change or range edit,
        /// before the injected observer is called.
        /// </summary>
        public event Action<ReportHandDataFilter> FilterChanged;

        public ReportHandDataFilterViewModel(ReportHandDataFilter model, IReportHandDataFilterChangedObserver filterChangedObserver) : base(model)
        {
            _filterChangedObserver = filterChangedObserver;
            // Enumerable.Range(-5, 11) yields -5 through 5; removing 0 leaves ten choices: -5 to
            // -1 and 1 to 5.
            _availableDistancesToFish = Enumerable.Range(-5, 11).Where(x => x != 0).ToList();
            // Twenty-four values, 0 through 23, one per hour of the day.
            _availableDaytimeHours = Enumerable.Range(0, 24).ToList();
            // The view model listens to its own PropertyChanged, so any setter below leads to
            // OnRangeChanged unless _suspended is set.
            PropertyChanged += ModelOnPropertyChanged;
        }

        /// <summary>
        /// Loads a model into the view model, replacing every child view model with a new one that
        /// wraps the model's values.
        /// </summary>
        public override void SetModel(ReportHandDataFilter model)
        {
            // Must be set before any property assignment: each setter raises PropertyChanged, and
            // without this flag OnRangeChanged would call GetModel while later child view models
            // such as ActionFilter have not been assigned yet.
            _suspended = true;

            // The default filter is used only for BbAmount, whose RangeViewModel is also given the
            // default range.
            var def = ReportHandDataFilter.Default;
            // FishCount, PlayersInHand, TableSize and FishVpip set IsRightInfinityPossible to
            // false; BbAmount, InitialStacksize and CurrentSessionLengthMinutes keep the
            // RangeViewModel default.
            FishCount = new RangeViewModel(model.FishCount, this) {IsRightInfinityPossible = false};
            BbAmount = new RangeViewModel(model.BbAmount, def.BbAmount, this);
            PlayersInHand = new RangeViewModel(model.PlayersInHand, this) {IsRightInfinityPossible = false};
            TableSize = new RangeViewModel(model.TableSize, this) { IsRightInfinityPossible = false};
            InitialStacksize = new RangeViewModel(model.InitialStacksize, this);
            DistanceToFish = model.DistanceToFish;
            FishVpip = new RangeViewModel(model.MaxFishVpip, this) {IsRightInfinityPossible = false};
            CurrentSessionLengthMinutes = new RangeViewModel(model.CurrentSessionLengthMinutes, this);

            Room = model.Room;
            IsZoom = model.IsZoom;
            IsCap = model.IsCap;
            IsRegularTable = model.IsRegularTable;
            IsLimit = model.IsLimit;
            IsPotLimit = model.IsPotLimit;
            IsNoLimit = model.IsNoLimit;
            IsOmaha = model.IsOmaha;
            WentToShowdown = model.WentToShowdown;
            WonHand = model.WonHand;

            // A model without a preflop range gets 169 false entries, one per Hold'em
            // starting-hand class, so the dialog always has a full grid to work on.
            PreflopRange = new PreflopRangeDialogViewModel(model.PreflopRange?.Range ?? new bool[169]);
            SomeonePostedBlindsOutOfQueue = model.SomeonePostedBlindsOutOfQueue;
            ActionFilter = new ReportHandDataActionFilterViewModel(model.ActionFilter, true, null);
            Positions = new PositionsDialogViewModel(model.PlayerPositions);
            PositionsOfFirstRaiser = new PositionsDialogViewModel(model.PositionsOfFirstRaiser);
            IsInPositionFlop = model.IsInPositionFlop;
            IsOutOfPositionFlop = model.IsOutOfPositionFlop;
            DatePlayedHourLeft = model.DatePlayedHourLeft;
            DatePlayedHourRight = model.DatePlayedHourRight;
            // The nullable model flag becomes two checkboxes: true sets only HasStraddle, false
            // sets only HasNoStraddle, and null leaves both false.
            HasStraddle = model.HasStraddle.HasValue && model.HasStraddle.Value;
            HasNoStraddle = model.HasStraddle.HasValue && !model.HasStraddle.Value;

            // Cleared only after the last assignment, so loading a model raises no FilterChanged
            // event.
            _suspended = false;
        }

        /// <summary>
        /// Writes the current state into the given instance and returns that same instance; range
        /// and dialog values come from each child view model's GetModel.
        /// </summary>
        public override ReportHandDataFilter GetModel(ReportHandDataFilter model)
        {
            model.Room = Room;
            model.IsZoom = IsZoom;
            model.IsCap = IsCap;
            model.IsRegularTable = IsRegularTable;
            model.IsLimit = IsLimit;
            model.IsPotLimit = IsPotLimit;
            model.WentToShowdown = WentToShowdown;
            model.IsNoLimit = IsNoLimit;
            model.IsOmaha = IsOmaha;

            model.FishCount = FishCount.GetModel();
            model.BbAmount = BbAmount.GetModel();
            model.PlayersInHand = PlayersInHand.GetModel();
            model.TableSize = TableSize.GetModel();
            model.InitialStacksize = InitialStacksize.GetModel();
            model.DistanceToFish = DistanceToFish;

            model.MaxFishVpip = FishVpip.GetModel();
            model.CurrentSessionLengthMinutes = CurrentSessionLengthMinutes.GetModel();

            model.WonHand = WonHand;
            var preflopRange = PreflopRange.GetModel();
            // An all-false preflop range is stored as null, so a model loaded without a range and
            // left unedited comes back without one.
            model.PreflopRange = preflopRange.Any(x => x) ? new PreflopRangeHoldem(preflopRange) : null;
            model.SomeonePostedBlindsOutOfQueue = SomeonePostedBlindsOutOfQueue;
            model.ActionFilter = ActionFilter.GetModel();
            model.PlayerPositions = Positions.GetModel();
            model.PositionsOfFirstRaiser = PositionsOfFirstRaiser.GetModel();
            model.IsInPositionFlop = IsInPositionFlop;
            model.IsOutOfPositionFlop = IsOutOfPositionFlop;
            model.DatePlayedHourLeft = DatePlayedHourLeft;
            model.DatePlayedHourRight = DatePlayedHourRight;
            // Inverse of the SetModel mapping: HasStraddle only gives true, HasNoStraddle only
            // gives false, neither gives null; with both checked the result is true.
            if (HasStraddle || HasNoStraddle) model.HasStraddle = HasStraddle;
            else model.HasStraddle = null;

            return model;
        }

        /// <summary>
        /// Values offered for DistanceToFish; built once in the constructor.
        /// </summary>
        public List<int> AvailableDistancesToFish => _availableDistancesToFish;
        public List<int> AvailableDaytimeHours => _availableDaytimeHours;

        /// <summary>
        /// Unlike the other properties, this setter raises no PropertyChanged, so replacing the
        /// list does not rebuild the filter, and Room is not checked against it.
        /// </summary>
        public List<Rooms?> AvailableRooms
        {
            get { return _availableRooms; }
            set { _availableRooms = value; }
        }

        /// <summary>
        /// This setter and those below always raise PropertyChanged, even when the value is
        /// unchanged, so every assignment outside SetModel leads to a filter rebuild.
        /// </summary>
        public Rooms? Room
        {
            get { return _room; }
            set
            {
                _room = value;
                RaisePropertyChanged(nameof(Room));
            }
        }

        /// <summary>
        /// Replacing the RangeViewModel raises a change here; edits inside the range reach this
        /// class through OnRangeChanged instead.
        /// </summary>
        public RangeViewModel FishCount
        {
            get { return _fishCount; }
            set
            {
                _fishCount = value;
                RaisePropertyChanged(nameof(FishCount));
            }
        }

        public RangeViewModel BbAmount
        {
            get { return _bbAmount; }
            set
            {
                _bbAmount = value;
                RaisePropertyChanged(nameof(BbAmount));
            }
        }

        public bool IsZoom
        {
            get { return _isZoom; }
            set
            {
                _isZoom = value;
                RaisePropertyChanged(nameof(IsZoom));
            }
        }

        public bool IsCap
        {
            get { return _isCap; }
            set
            {
                _isCap = value;
                RaisePropertyChanged(nameof(IsCap));
            }
        }

        public bool IsRegularTable
        {
            get { return _isRegularTable; }
            set
            {
                _isRegularTable = value;
                RaisePropertyChanged(nameof(IsRegularTable));
            }
        }

        public bool IsLimit
        {
            get { return _isLimit; }
            set
            {
                _isLimit = value;
                RaisePropertyChanged(nameof(IsLimit));
            }
        }

        public bool IsPotLimit
        {
            get { return _isPotLimit; }
            set
            {
                _isPotLimit = value;
                RaisePropertyChanged(nameof(IsPotLimit));
            }
        }

        public bool IsNoLimit
        {
            get { return _isNoLimit; }
            set
            {
                _isNoLimit = value;
                RaisePropertyChanged(nameof(IsNoLimit));
            }
        }

        public bool IsOmaha
        {
            get { return _isOmaha; }
            set
            {
                _isOmaha = value;
                RaisePropertyChanged(nameof(IsOmaha));
            }
        }

        public RangeViewModel PlayersInHand
        {
            get { return _playersInHand; }
            set
            {
                _playersInHand = value;
                RaisePropertyChanged(nameof(PlayersInHand));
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

        public RangeViewModel InitialStacksize
        {
            get { return _initialStacksize; }
            set
            {
                _initialStacksize = value;
                RaisePropertyChanged(nameof(InitialStacksize));
            }
        }

        public bool? WentToShowdown
        {
            get { return _wentToShowdown; }
            set
            {
                _wentToShowdown = value;
                RaisePropertyChanged(nameof(WentToShowdown));
            }
        }

        public int? DistanceToFish
        {
            get { return _distanceToFish; }
            set
            {
                _distanceToFish = value;
                RaisePropertyChanged(nameof(DistanceToFish));
            }
        }

        public RangeViewModel FishVpip
        {
            get { return _fishVpip; }
            set
            {
                _fishVpip = value;
                RaisePropertyChanged(nameof(FishVpip));
            }
        }

        public RangeViewModel CurrentSessionLengthMinutes
        {
            get { return _currentSessionLengthMinutes; }
            set
            {
                _currentSessionLengthMinutes = value;
                RaisePropertyChanged(nameof(CurrentSessionLengthMinutes));
            }
        }

        public PreflopRangeDialogViewModel PreflopRange
        {
            get { return _preflopRange; }
            set
            {
                _preflopRange = value;
                RaisePropertyChanged(nameof(PreflopRange));
            }
        }

        public bool WonHand
        {
            get { return _wonHand; }
            set
            {
                _wonHand = value;
                RaisePropertyChanged(nameof(WonHand));
            }
        }

        public bool SomeonePostedBlindsOutOfQueue
        {
            get { return _someonePostedBlindsOutOfQueue; }
            set
            {
                _someonePostedBlindsOutOfQueue = value;
                RaisePropertyChanged(nameof(SomeonePostedBlindsOutOfQueue));
            }
        }

        public ReportHandDataActionFilterViewModel ActionFilter
        {
            get { return _actionFilter; }
            set
            {
                _actionFilter = value;
                RaisePropertyChanged(nameof(ActionFilter));
            }
        }

        public PositionsDialogViewModel Positions
        {
            get { return _positions; }
            set
            {
                _positions = value;
                RaisePropertyChanged(nameof(Positions));
            }
        }

        public PositionsDialogViewModel PositionsOfFirstRaiser
        {
            get { return _positionsOfFirstRaiser; }
            set
            {
                _positionsOfFirstRaiser = value;
                RaisePropertyChanged(nameof(PositionsOfFirstRaiser));
            }
        }

        public bool IsInPositionFlop
        {
            get { return _isInPositionFlop; }
            set
            {
                _isInPositionFlop = value;
                RaisePropertyChanged(nameof(IsInPositionFlop));
            }
        }

        public bool IsOutOfPositionFlop
        {
            get { return _isOutOfPositionFlop; }
            set
            {
                _isOutOfPositionFlop = value;
                RaisePropertyChanged(nameof(IsOutOfPositionFlop));
            }
        }

        public int DatePlayedHourLeft
        {
            get { return _datePlayedHourLeft; }
            set
            {
                _datePlayedHourLeft = value;
                RaisePropertyChanged(nameof(DatePlayedHourLeft));
            }
        }

        public int DatePlayedHourRight
        {
            get { return _datePlayedHourRight; }
            set
            {
                _datePlayedHourRight = value;
                RaisePropertyChanged(nameof(DatePlayedHourRight));
            }
        }

        public bool HasStraddle
        {
            get { return _hasStraddle; }
            set
            {
                _hasStraddle = value;
                RaisePropertyChanged(nameof(HasStraddle));
            }
        }

        public bool HasNoStraddle
        {
            get { return _hasNoStraddle; }
            set
            {
                _hasNoStraddle = value;
                RaisePropertyChanged(nameof(HasNoStraddle));
            }
        }

        /// <summary>
        /// Called both by range view models and, with a null argument, by ModelOnPropertyChanged;
        /// the range is ignored and the whole filter is rebuilt.
        /// </summary>
        public void OnRangeChanged(Range range)
        {
            // Uses the base class's parameterless GetModel to get a filter filled from the current
            // state; that one object goes to both FilterChanged and the observer.
            var f = GetModel();

            FilterChanged?.Invoke(f);
            _filterChangedObserver?.OnReportHandDataFilterChanged(f);
        }

        /// <summary>
        /// Handles this view model's own PropertyChanged; the sender and property name are ignored,
        /// so any property change rebuilds the whole filter.
        /// </summary>
        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!_suspended) OnRangeChanged(null);
        }
    }
}
