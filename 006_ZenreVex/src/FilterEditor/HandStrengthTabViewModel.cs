/*
 * View model for the hand strength tab. It wraps the filter's hand strength card in an expression
 * panel that shares this tab's undo manager. It raises Selected when it becomes selected, and
 * writes the panel's card back into the filter.
 */
using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    public class HandStrengthTabViewModel : ViewModelBase<Filter>, ISelectable, IUndoRedoScope
    {
        /// <summary>
        /// When setModel is false, ExpressionPanelPanel stays null until SetModel is called.
        /// </summary>
        public HandStrengthTabViewModel(Filter model, UndoRedoManager undoRedoManager, bool setModel, object parent)
            : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            if (setModel)
                SetModel(model);
        }

        public UndoRedoManager UndoRedoManager { get; set; }

        public event Action<HandStrengthTabViewModel> Selected;

        public override void SetModel(Filter model)
        {
            // A filter with no card gets an empty new card, so the panel is always built.
            ExpressionPanelPanel = model.HandStregth.Card != null ?
                new HandStrengthExpressionPanelViewModel(model.HandStregth.Card, UndoRedoManager, true) :
                new HandStrengthExpressionPanelViewModel(new HandStrengthCard(), UndoRedoManager, true);
        }

        public override Filter GetModel(Filter model)
        {
            HandStrengthCard card = ExpressionPanelPanel.GetModel();
            // A null or empty card from the panel is replaced by a new HandStrengthCard, so after
            // GetModel the filter's card is never null.
            if (card != null && !card.IsEmpty)
                model.HandStregth.Card = card;
            else
                model.HandStregth.Card = new HandStrengthCard();

            return model;
        }

        bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                var isChanged = isSelected != value;
                isSelected = value;
                // Selected fires only on a false-to-true change. Setting true again just raises
                // PropertyChanged.
                if (isChanged && value)
                    Selected(this);

                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Needs ExpressionPanelPanel to be set first.
        /// </summary>
        public bool IsDefault { get { return ExpressionPanelPanel.IsDefault; } }

        HandStrengthExpressionPanelViewModel expressionPanel;
        public HandStrengthExpressionPanelViewModel ExpressionPanelPanel
        {
            get { return expressionPanel; }
            set
            {
                expressionPanel = value;
                RaisePropertyChanged("ExpressionPanelPanel");
            }
        }
    }
}
