/*
 * Edits one node of a hand strength expression tree. Items holds cells, operators and nested cards
 * in order; SetModel builds it from a HandStrengthCard and GetModel writes it back. Edits made by
 * users go through InsertItem and RemoveItem, which record the inverse step on the undo manager,
 * reparent the item and raise IsEmptyChanged. The recursive helpers walk nested cards depth first.
 * TreeLevel, IsRootCard and IsFirstItem are layout state set from outside, and nested levels are
 * only refreshed when UpdateChildTreeLevels is called.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// A card of the hand strength panel: cells, operators between them and nested cards, in
    /// reading order. Adding and removing items is undoable.
    /// </summary>
    public class HandStrengthCardViewModel : ViewModelBase<HandStrengthCard>, ISelectable
    {
        private readonly UndoRedoManager _undoRedoManager;
        private bool _isSelected;
        private bool _isFirstItem;
        private bool _isRootCard;
        private int _treeLevel;

        /// <summary> Raised when an item is added or removed, so emptiness may have changed. </summary>
        public event Action<HandStrengthCardViewModel> IsEmptyChanged;

        /// <summary>
        /// Typed as object so one list holds all three view model kinds. GetModel and InsertItem
        /// cast each item to ViewModelBase, and UnselectAllChildren casts it to ISelectable, so
        /// every item must be both.
        /// </summary>
        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();

        /// <summary>
        /// A null model gives an empty card, filled by AddItem.
        /// </summary>
        public HandStrengthCardViewModel(HandStrengthCard model, UndoRedoManager undoRedoManager, object parent)
            : base(model, false, parent)
        {
            _undoRedoManager = undoRedoManager;
            // SetModel reads model.Items, so it is skipped for a null model.
            if (model != null)
                SetModel(model);
        }

        public override void SetModel(HandStrengthCard model)
        {
            // Writes to Items directly rather than through InsertItem, so loading pushes no undo
            // steps and raises no IsEmptyChanged. Clearing first makes a reload replace the items
            // instead of appending to them.
            Items.Clear();
            foreach (ProtoObject item in model.Items)
            {
                // A nested card rebuilds its whole subtree through its own constructor. An item of
                // any other type is skipped, so a later GetModel will not write it back.
                if (item is HandStrengthCardCell cell)
                    Items.Add(new HandStrengthCardCellViewModel(cell, _undoRedoManager, this));
                else if (item is HandStrengthCardOperator op)
                    Items.Add(new HandStrengthCardOperatorViewModel(op, _undoRedoManager, this, true));
                else if (item is HandStrengthCard card)
                    Items.Add(new HandStrengthCardViewModel(card, _undoRedoManager, this));
            }
        }

        public override HandStrengthCard GetModel(HandStrengthCard model)
        {
            // GetModel(null) builds a fresh HandStrengthCard; in either case the items list is
            // replaced wholesale.
            model = model ?? new HandStrengthCard();
            // Each child converts itself through GetModelBase, and the saved list keeps the order
            // of Items.
            model.Items = Items.Cast<ViewModelBase>().Select(x => (ProtoObject)x.GetModelBase()).ToList();
            return model;
        }

        /// <summary>
        /// True when the card has no cells at any depth, because All over an empty sequence is
        /// true. Also true when every cell has all six masks at zero. Operators are ignored.
        /// </summary>
        public bool IsEmpty => GetAllCells().All(x => x.IsEmpty);

        /// <summary>
        /// Counts direct items only: a card holding one nested card that holds one cell gives
        /// false.
        /// </summary>
        public bool ContainsSingleCell => Items.Count == 1 && Items[0] is HandStrengthCardCellViewModel;

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public bool IsFirstItem
        {
            get => _isFirstItem;
            set
            {
                _isFirstItem = value;
                RaisePropertyChanged(nameof(IsFirstItem));
            }
        }

        public bool IsRootCard
        {
            get => _isRootCard;
            set
            {
                _isRootCard = value;
                RaisePropertyChanged(nameof(IsRootCard));
            }
        }

        public int TreeLevel
        {
            get => _treeLevel;
            set
            {
                _treeLevel = value;
                RaisePropertyChanged(nameof(TreeLevel));
            }
        }

        /// <summary>
        /// Negates the card: a Not operator goes in front of its items.
        /// </summary>
        public void AddNot()
        {
            // Goes through InsertItem at index 0, so it can be undone. Calling it twice puts two
            // Not operators in front.
            InsertItem(0, new HandStrengthCardOperatorViewModel(new HandStrengthCardOperator { Operator = HandStrengthOperators.Not }, _undoRedoManager, this, true));
        }

        public void AddItem(object item)
        {
            // Appends at the end through InsertItem, so the same undo step and event apply.
            InsertItem(Items.Count, item);
        }

        public void InsertItem(int index, object item)
        {
            // The inverse is pushed before Items changes and is recorded as RemoveItem(item),
            // keyed by the object rather than the index. Without an undo manager the insert still
            // happens, just unrecorded.
            _undoRedoManager?.Push(new UndoRedoOperation<HandStrengthCardViewModel>(x => x.RemoveItem(item)), this);
            ((ViewModelBase)item).Parent = this;
            Items.Insert(index, item);
            IsEmptyChanged?.Invoke(this);
        }

        public void RemoveItem(object item)
        {
            // The index is read before Remove, so the recorded inverse puts the item back at its
            // old position. Example: removing the item at index 2 records InsertItem(2, item).
            int index = Items.IndexOf(item);
            _undoRedoManager?.Push(new UndoRedoOperation<HandStrengthCardViewModel>(x => x.InsertItem(index, item)), this);
            Items.Remove(item);
            IsEmptyChanged?.Invoke(this);
        }

        public void UnselectAllChildren()
        {
            // Clears selection depth first over the whole subtree, but not on this card itself.
            foreach (object item in Items)
            {
                ((ISelectable)item).IsSelected = false;
                (item as HandStrengthCardViewModel)?.UnselectAllChildren();
            }
        }

        public bool ContainsChild(object item)
        {
            // Checks direct items first, then recurses into nested cards. Contains uses the item
            // type's equality, which is reference equality unless Equals is overridden.
            return Items.Contains(item) || Items.OfType<HandStrengthCardViewModel>().Any(x => x.ContainsChild(item));
        }

        public IEnumerable<HandStrengthCardCellViewModel> GetAllCells()
        {
            // Direct cells come before the cells of nested cards, so the result is not strict
            // reading order. Example: items [card(cellB), cellA] yield cellA, then cellB.
            return Items.OfType<HandStrengthCardCellViewModel>()
                .Concat(Items.OfType<HandStrengthCardViewModel>().SelectMany(x => x.GetAllCells()));
        }

        /// <summary>
        /// The cards nested in this one at any depth, not this card itself.
        /// </summary>
        public IEnumerable<HandStrengthCardViewModel> GetAllCards()
        {
            // Pre-order: each nested card comes just before its own descendants.
            return Items.OfType<HandStrengthCardViewModel>().SelectMany(x => new[] { x }.Concat(x.GetAllCards()));
        }

        public void UpdateChildTreeLevels()
        {
            foreach (HandStrengthCardViewModel card in Items.OfType<HandStrengthCardViewModel>())
            {
                // Each child gets its parent's level plus one, while this card's own level is left
                // as set. Example: a root at 0 gives 1 to its cards and 2 to theirs.
                card.TreeLevel = TreeLevel + 1;
                card.UpdateChildTreeLevels();
            }
        }
    }
}
