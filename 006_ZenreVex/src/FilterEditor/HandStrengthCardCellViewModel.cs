/*
 * Holds one editable hand strength condition for the filter editor: three per-street made-hand
 * masks, three per-street board masks and a board-hit flag. Each value has a backing field and
 * raises RaisePropertyChanged on every write. SetModel pulls all seven values from a
 * HandStrengthCardCell and GetModel writes them back into a given instance, so the two round-trip
 * a cell. IsEmpty looks only at the six masks, and IsSelected is view state that never reaches the
 * model.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// One hand strength condition inside a card of the hand strength panel: the made-hand and
    /// board masks of each street.
    /// </summary>
    public class HandStrengthCardCellViewModel : ViewModelBase<HandStrengthCardCell>, ISelectable
    {
        private readonly UndoRedoManager _undoRedoManager;
        private bool _isSelected;
        private HandValues _flopHandValueMask;
        private HandValues _turnHandValueMask;
        private HandValues _riverHandValueMask;
        private FlopBoard _flopBoardMask;
        private TurnBoard _turnBoardMask;
        private RiverBoard _riverBoardMask;
        private bool _requiresBoardHit;

        /// <summary>
        /// Passes true as the second base argument, where HandStrengthCardViewModel passes false.
        /// Unlike the card, this constructor does not call SetModel itself.
        /// </summary>
        public HandStrengthCardCellViewModel(HandStrengthCardCell model, UndoRedoManager undoRedoManager, object parent)
            : base(model, true, parent)
        {
            _undoRedoManager = undoRedoManager;
        }

        /// <summary>
        /// Goes through the property setters, as the operator's view model does, so bound views
        /// get a change notification when a model is loaded.
        /// </summary>
        public override void SetModel(HandStrengthCardCell model)
        {
            // Loading fires seven notifications, one per setter, even for values that did not
            // change.
            FlopHandValueMask = model.FlopHandValueMask;
            TurnHandValueMask = model.TurnHandValueMask;
            RiverHandValueMask = model.RiverHandValueMask;
            FlopBoardMask = model.FlopBoardMask;
            TurnBoardMask = model.TurnBoardMask;
            RiverBoardMask = model.RiverBoardMask;
            RequiresBoardHit = model.RequiresBoardHit;
        }

        /// <summary>
        /// Copies the condition of this cell into the given model.
        /// </summary>
        public override HandStrengthCardCell GetModel(HandStrengthCardCell model)
        {
            // Fills and returns the caller's instance rather than creating one, so model must be
            // non-null; the card view model handles null by creating a model instead.
            model.FlopHandValueMask = FlopHandValueMask;
            model.TurnHandValueMask = TurnHandValueMask;
            model.RiverHandValueMask = RiverHandValueMask;
            model.FlopBoardMask = FlopBoardMask;
            model.TurnBoardMask = TurnBoardMask;
            model.RiverBoardMask = RiverBoardMask;
            model.RequiresBoardHit = RequiresBoardHit;
            return model;
        }

        /// <summary>
        /// No street or board mask is set.
        /// </summary>
        public bool IsEmpty => FlopHandValueMask == 0 && TurnHandValueMask == 0 && RiverHandValueMask == 0
                               && FlopBoardMask == 0 && TurnBoardMask == 0 && RiverBoardMask == 0;

        /// <summary>
        /// IsEmpty compares this with 0, so zero means the cell sets no made-hand condition on the
        /// flop; the turn and river masks follow the same rule.
        /// </summary>
        public HandValues FlopHandValueMask
        {
            get => _flopHandValueMask;
            set
            {
                // There is no equality check, so assigning the current value still raises
                // PropertyChanged.
                _flopHandValueMask = value;
                RaisePropertyChanged(nameof(FlopHandValueMask));
            }
        }

        public HandValues TurnHandValueMask
        {
            get => _turnHandValueMask;
            set
            {
                _turnHandValueMask = value;
                RaisePropertyChanged(nameof(TurnHandValueMask));
            }
        }

        public HandValues RiverHandValueMask
        {
            get => _riverHandValueMask;
            set
            {
                _riverHandValueMask = value;
                RaisePropertyChanged(nameof(RiverHandValueMask));
            }
        }

        /// <summary>
        /// Zero means no board condition, as the FlopBoard enum defines; TurnBoard and RiverBoard
        /// are tested against 0 the same way in IsEmpty.
        /// </summary>
        public FlopBoard FlopBoardMask
        {
            get => _flopBoardMask;
            set
            {
                _flopBoardMask = value;
                RaisePropertyChanged(nameof(FlopBoardMask));
            }
        }

        public TurnBoard TurnBoardMask
        {
            get => _turnBoardMask;
            set
            {
                _turnBoardMask = value;
                RaisePropertyChanged(nameof(TurnBoardMask));
            }
        }

        public RiverBoard RiverBoardMask
        {
            get => _riverBoardMask;
            set
            {
                _riverBoardMask = value;
                RaisePropertyChanged(nameof(RiverBoardMask));
            }
        }

        /// <summary>
        /// Not part of IsEmpty, so a cell with only this flag set still counts as empty in
        /// HandStrengthCardViewModel.IsEmpty.
        /// </summary>
        public bool RequiresBoardHit
        {
            get => _requiresBoardHit;
            set
            {
                _requiresBoardHit = value;
                RaisePropertyChanged(nameof(RequiresBoardHit));
            }
        }

        /// <summary>
        /// SetModel and GetModel never touch selection.
        /// HandStrengthCardViewModel.UnselectAllChildren clears it through ISelectable.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
    }
}
