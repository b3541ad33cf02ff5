using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// One hand strength condition inside a card of the hand strength panel.
    /// </summary>
    public class HandStrengthCardCellViewModel : ViewModelBase<HandStrengthCardCell>, ISelectable
    {
        private readonly UndoRedoManager _undoRedoManager;
        private bool _isSelected;

        public HandStrengthCardCellViewModel(HandStrengthCardCell model, UndoRedoManager undoRedoManager, object parent)
            : base(model, true, parent)
        {
            _undoRedoManager = undoRedoManager;
        }

        public override void SetModel(HandStrengthCardCell model)
        {
        }

        /// <summary>
        /// Copies the condition of this cell into the given model.
        /// </summary>
        public override HandStrengthCardCell GetModel(HandStrengthCardCell model)
        {
            if (model != Model)
            {
                model.FlopHandValueMask = Model.FlopHandValueMask;
                model.TurnHandValueMask = Model.TurnHandValueMask;
                model.RiverHandValueMask = Model.RiverHandValueMask;
                model.FlopBoardMask = Model.FlopBoardMask;
                model.TurnBoardMask = Model.TurnBoardMask;
                model.RiverBoardMask = Model.RiverBoardMask;
                model.RequiresBoardHit = Model.RequiresBoardHit;
            }
            return model;
        }

        /// <summary>
        /// No street or board mask is set.
        /// </summary>
        public bool IsEmpty => Model.FlopHandValueMask == 0 && Model.TurnHandValueMask == 0 && Model.RiverHandValueMask == 0
                               && Model.FlopBoardMask == 0 && Model.TurnBoardMask == 0 && Model.RiverBoardMask == 0;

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
