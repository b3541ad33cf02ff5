/*
 * Wraps a HandStrengthCardOperator model for binding, exposing its chosen operator, the list of
 * operators to offer and a selection flag, each raising a change notification when assigned.
 * SetModel copies the model's operator in, and GetModel writes it back into the model it is given.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    public class HandStrengthCardOperatorViewModel : ViewModelBase<HandStrengthCardOperator>, ISelectable
    {
        public HandStrengthCardOperatorViewModel(HandStrengthCardOperator model, ZenreVex.Common.UndoRedo.Zenmenia.UndoRedoManager undoRedoManager, object parent, bool setModel)
            : base(model, setModel, parent)
        {
            _undoRedoManager = undoRedoManager;
        }

        #region Fields

        private readonly ZenreVex.Common.UndoRedo.Zenmenia.UndoRedoManager _undoRedoManager;

        private HandStrengthOperators _selectedOperator;
        private List<HandStrengthOperators> _availableOperators;
        private bool _isSelected;

        #endregion

        /// <summary>
        /// Copies only the operator; AvailableOperators and IsSelected are untouched here, so they
        /// must be set separately.
        /// </summary>
        public override void SetModel(HandStrengthCardOperator model)
        {
            SelectedOperator = model.Operator;
        }

        /// <summary>
        /// Writes into the caller's instance and returns that same object, so the passed model is
        /// changed in place.
        /// </summary>
        public override HandStrengthCardOperator GetModel(HandStrengthCardOperator model)
        {
            model.Operator = SelectedOperator;
            return model;
        }

        #region Properties

        public HandStrengthOperators SelectedOperator
        {
            get => _selectedOperator;
            // Raises the notification even when the value is unchanged, since there is no equality
            // check.
            set
            {
                _selectedOperator = value;
                RaisePropertyChanged(nameof(SelectedOperator));
            }
        }
        public List<HandStrengthOperators> AvailableOperators
        {
            get => _availableOperators;
            // Only replacing the whole list notifies; adding to or removing from the existing List
            // raises nothing.
            set
            {
                _availableOperators = value;
                RaisePropertyChanged(nameof(AvailableOperators));
            }
        }
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        #endregion
    }
}
