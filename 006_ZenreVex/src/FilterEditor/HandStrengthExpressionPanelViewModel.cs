/*
 * Keeps the top-level list of hand-strength expression cards for an editor panel and lets the user
 * select cards, combine them with And or Or, negate, ungroup and remove them. InsertCard and
 * RemoveCard push an undo operation that restores the earlier state, and multi-step edits wrap
 * them in an UndoTransaction. Every change to Cards recomputes the root flags, the first-item
 * flag, tree depth and IsDefault. A card's IsEmptyChanged event keeps a single empty card at the
 * end as an input slot. Several methods index into Cards, so at least one card must exist before
 * they run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Common;
using JalriVo.Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor;

public class HandStrengthExpressionPanelViewModel : ViewModelBase<HandStrengthCard>, ISelectionScope
{
	public HandStrengthExpressionPanelViewModel(HandStrengthCard model, UndoRedoManager undoRedoManager, bool setModel)
		: base(model, false)
	{
		_undoRedoManager = undoRedoManager;
		Cards = new ObservableCollection<HandStrengthCardViewModel>();
		Cards.CollectionChanged += cardsCollectionChanged;
		// Handlers are attached only to newly added cards and are never detached on removal.
		// Removing each handler before adding it stops a card that is inserted again, for example
		// by undo, from being subscribed twice and running the bookkeeping twice per change.
		Cards.CollectionChanged += (o, e) => e.NewItems?.Cast<HandStrengthCardViewModel>().ForEach(card =>
		{
			card.IsEmptyChanged -= cardIsEmptyChanged;
			card.IsEmptyChanged += cardIsEmptyChanged;
			card.IsEmptyChanged -= card_PropertyChanged;
			card.IsEmptyChanged += card_PropertyChanged;
		});
		createCommands();
		// When setModel is false, Cards stays empty until the caller adds cards.
		if (setModel)
			SetModel(model);
	}

	[UndoRedoTestIgnore]
	private readonly UndoRedoManager _undoRedoManager;

	private ObservableCollection<HandStrengthCardViewModel> _cards;

	/// <summary>
	/// The current card, set by plain selection. NotCommand acts on it, and RemoveCard moves it to
	/// a neighbour. Ctrl selection toggles IsSelected without changing it.
	/// </summary>
	private HandStrengthCardViewModel _selectedCard;

	private bool _isDefault;

	/// <summary>
	/// Deepest TreeLevel among all cards and their nested cards, with top-level cards at level 1.
	/// </summary>
	private int _maxCardsTreeLevel;

	private ICommand _andCommand;

	private ICommand _orCommand;

	private ICommand _notCommand;

	private ICommand _ungroupCommand;

	private RelayCommand<HandStrengthCardViewModel> _removeCardCommand;

	public ObservableCollection<HandStrengthCardViewModel> Cards
	{
		get
		{
			return this._cards;
		}
		set
		{
			this._cards = value;
			base.RaisePropertyChanged("Cards");
		}
	}

	[UndoRedoTestIgnore]
	public HandStrengthCardViewModel SelectedCard
	{
		get
		{
			return this._selectedCard;
		}
		set
		{
			this._selectedCard = value;
			base.RaisePropertyChanged("SelectedCard");
		}
	}

	public bool IsDefault
	{
		get
		{
			return this._isDefault;
		}
		set
		{
			this._isDefault = value;
			base.RaisePropertyChanged("IsDefault");
		}
	}

	public int MaxCardsTreeLevel
	{
		get
		{
			return this._maxCardsTreeLevel;
		}
		set
		{
			this._maxCardsTreeLevel = value;
			base.RaisePropertyChanged("MaxCardsTreeLevel");
		}
	}

	private void createCommands()
	{
		// And and Or need at least two selected top-level cards, although GroupSelection itself
		// would also run with one.
		this.AndCommand = new RelayCommand(delegate
		{
			this.GroupSelection(HandStrengthOperators.And);
		}, () => this.Cards.CountAtLeast(2, (HandStrengthCardViewModel _) => _.IsSelected));
		this.OrCommand = new RelayCommand(delegate
		{
			this.GroupSelection(HandStrengthOperators.Or);
		}, () => this.Cards.CountAtLeast(2, (HandStrengthCardViewModel _) => _.IsSelected));
		// Not acts on SelectedCard rather than on the multi-selection, and is disabled for an
		// empty card.
		this.NotCommand = new RelayCommand(delegate
		{
			this.SelectedCard.AddNot();
		}, () => this.SelectedCard != null && !this.SelectedCard.IsEmpty);
		// Ungroup is offered only when some selected card holds more than a single cell.
		this.UngroupCommand = new RelayCommand(delegate
		{
			this.Ungroup((from _ in this.Cards
				where _.IsSelected
				select _).ToList());
		}, () => this.Cards.Any((HandStrengthCardViewModel _) => _.IsSelected && !_.ContainsSingleCell));
		// Removal is blocked while only one card remains and for empty cards, so the trailing
		// empty slot cannot be removed this way.
		this.RemoveCardCommand = new RelayCommand<HandStrengthCardViewModel>(this.RemoveCard, (HandStrengthCardViewModel _) => this.Cards.Count > 1 && !_.IsEmpty);
	}

	public ICommand AndCommand
	{
		get
		{
			return this._andCommand;
		}
		set
		{
			this._andCommand = value;
		}
	}

	public ICommand OrCommand
	{
		get
		{
			return this._orCommand;
		}
		set
		{
			this._orCommand = value;
		}
	}

	public ICommand NotCommand
	{
		get
		{
			return this._notCommand;
		}
		set
		{
			this._notCommand = value;
		}
	}

	public ICommand UngroupCommand
	{
		get
		{
			return this._ungroupCommand;
		}
		set
		{
			this._ungroupCommand = value;
		}
	}

	public RelayCommand<HandStrengthCardViewModel> RemoveCardCommand
	{
		get
		{
			return this._removeCardCommand;
		}
		set
		{
			this._removeCardCommand = value;
		}
	}

	/// <summary>
	/// Builds one new card from the selected non-empty cards in list order. A single-cell card
	/// contributes its items directly, a larger card is nested whole, and an operator item goes
	/// between consecutive contributions, so cards A, B, C with And give [A, And, B, And, C]. The
	/// new card is placed at index 0, not where the originals were, and the whole edit is one undo
	/// step.
	/// </summary>
	public void GroupSelection(HandStrengthOperators @operator)
	{
		// Creating grouped container
		List<HandStrengthCardViewModel> selectedCards = Enumerable.ToList(Enumerable.Where(this.Cards, (HandStrengthCardViewModel _) => _.IsSelected && !_.IsEmpty));
		if (selectedCards.Count <= 0)
		{
			// there is no cards to group
			return;
		}
		using (new UndoTransaction(this._undoRedoManager, "GroupsSelection"))
		{
			var newCard = new HandStrengthCardViewModel(new HandStrengthCard(), this._undoRedoManager, this);
			// move all cards from selection to new card
			foreach (HandStrengthCardViewModel selectedCard in selectedCards)
			{
				if (selectedCard.ContainsSingleCell)
				{
					selectedCard.Items.ForEach(delegate(object _)
					{
						newCard.AddItem(_);
					});
				}
				else
				{
					newCard.AddItem(selectedCard);
				}
				// adding operator if this is not last card
				if (selectedCard != Enumerable.Last(selectedCards))
				{
					newCard.AddItem(new HandStrengthCardOperatorViewModel(new HandStrengthCardOperator
					{
						Operator = @operator
					}, this._undoRedoManager, newCard, true));
				}
				// Removing inside the loop is fine because it iterates the selectedCards copy, not
				// Cards.
				RemoveCard(selectedCard);
			}
			InsertCard(0, newCard);
			ClearSelection();
			newCard.UnselectAllChildren();
			groupInGroupSameOperatorsToOne(newCard);
		}
	}

	/// <summary>
	/// Turns each cell returned by GetAllCells into its own top-level card, appended in cell order,
	/// then removes the original cards, so their operators and nesting are dropped.
	/// </summary>
	public void Ungroup(List<HandStrengthCardViewModel> cards)
	{
		using (new UndoTransaction(this._undoRedoManager, "Ungroup"))
		{
			foreach (HandStrengthCardCellViewModel cell in Enumerable.SelectMany(cards, (HandStrengthCardViewModel _) => _.GetAllCells()))
			{
				var newCard = new HandStrengthCardViewModel(null, this._undoRedoManager, this);
				newCard.AddItem(cell);
				AddCard(newCard);
			}
			cards.ForEach(RemoveCard);
		}
	}

	/// <summary>
	/// Collapses each pair of adjacent operator items into one. Not after And becomes AndNot, Not
	/// after the enum's default value becomes OrNot, and any other pair becomes Or. For example,
	/// [A, And, Not, B] at i = 2 becomes [A, AndNot, B].
	/// </summary>
	private void groupInGroupSameOperatorsToOne(HandStrengthCardViewModel card)
	{
		for (int i = 1; i < card.Items.Count; i++)
		{
			var operator1 = card.Items[i];
			var operator2 = card.Items[i - 1];
			if (!(operator1 is HandStrengthCardOperatorViewModel) || !(operator2 is HandStrengthCardOperatorViewModel))
			{
				continue;
			}
			HandStrengthOperators op1 = operator1.Cast<HandStrengthCardOperatorViewModel>().SelectedOperator;
			HandStrengthOperators op2 = operator2.Cast<HandStrengthCardOperatorViewModel>().SelectedOperator;
			HandStrengthOperators newOperator = HandStrengthOperators.Or;
			if (op1 == HandStrengthOperators.Not)
			{
				if (op2 == HandStrengthOperators.And)
				{
					newOperator = HandStrengthOperators.AndNot;
				}
				else
				{
					if (op2 == default(HandStrengthOperators))
					{
						newOperator = HandStrengthOperators.OrNot;
					}
				}
			}

			// The replacement is inserted before the two old operators are removed, so index i
			// stays valid. The i-- then compares the merged operator with the next item, so longer
			// runs of operators also collapse.
			card.InsertItem(i, new HandStrengthCardOperatorViewModel(new HandStrengthCardOperator
			{
				Operator = newOperator
			}, this._undoRedoManager, card, true));
			card.RemoveItem(operator1);
			card.RemoveItem(operator2);
			// update index
			i--;
		}
	}

	public void AddCard(HandStrengthCardViewModel card, bool toPushUndo = true)
	{
		InsertCard(this.Cards.Count, card, toPushUndo);
	}

	/// <summary>
	/// The undo operation removes the card again. The insert raises CollectionChanged, which
	/// recomputes every derived flag.
	/// </summary>
	public void InsertCard(int index, HandStrengthCardViewModel card, bool toPushUndo = true)
	{
		if (toPushUndo)
		{
			this._undoRedoManager.Push<HandStrengthExpressionPanelViewModel>(new UndoRedoOperation<HandStrengthExpressionPanelViewModel>(delegate(HandStrengthExpressionPanelViewModel _)
			{
				_.RemoveCard(card);
			}), this);
		}
		this.Cards.Insert(index, card);
	}

	/// <summary>
	/// The index is read before removal so undo can put the card back at the same position. If the
	/// removed card was the current one, selection moves to the card that took its index, or to the
	/// last card, and stays null when none remain.
	/// </summary>
	public void RemoveCard(HandStrengthCardViewModel card)
	{
		int index = this.Cards.IndexOf(card);
		this._undoRedoManager.Push<HandStrengthExpressionPanelViewModel>(new UndoRedoOperation<HandStrengthExpressionPanelViewModel>(delegate(HandStrengthExpressionPanelViewModel _)
		{
			_.InsertCard(index, card);
		}), this);
		this.Cards.Remove(card);
		if (this.SelectedCard == card)
		{
			SelectedCard = null;
			if (this.Cards.Count > index)
			{
				this.Cards[index].IsSelected = true;
				SelectedCard = this.Cards[index];
			}
			else
			{
				if (this.Cards.Count > 0)
				{
					this.Cards[this.Cards.Count - 1].IsSelected = true;
					SelectedCard = this.Cards[this.Cards.Count - 1];
				}
			}
		}
		if (this.SelectedCard != null)
		{
			// Selects the first cell of whichever card is current, which requires that card to
			// have a cell.
			this.SelectedCard.GetAllCells().First().IsSelected = true;
		}
	}

	/// <summary>
	/// Without Ctrl, selection becomes just the top-level card that holds the clicked item, plus
	/// the item itself when it is a cell. With Ctrl, cell selections are cleared and the containing
	/// card's IsSelected is toggled, building the set used by And, Or and Ungroup.
	/// </summary>
	public void OnSelectionInitiated(SelectionInitiatedArgs args)
	{
		if (!args.IsControlPressed)
		{
			// for SigleSelection situation (when only one card can be selected)
			ClearSelection();
			this.SelectedCard = this.GetRootCard(args.Source);
			this.SelectedCard.IsSelected = true;
			if (args.Source is HandStrengthCardCellViewModel)
			{
				args.Source.Cast<HandStrengthCardCellViewModel>().IsSelected = true;
			}
		}
		else
		{
			// for MultipleSelection situation (when multiple cards can be selected)
			foreach (HandStrengthCardViewModel card in this.Cards)
			{
				card.UnselectAllChildren();
			}
			HandStrengthCardViewModel rootCard = this.GetRootCard(args.Source);
			rootCard.IsSelected = !rootCard.IsSelected;
		}
		args.Handled = true;
	}

	/// <summary>
	/// Leaves one empty card at the end. A non-empty last card gets a blank card appended, and a
	/// trailing pair of empty cards loses the last one. Every other empty card is then removed, so
	/// [A, E1, B] becomes [A, E1, B, E2] and then [A, B, E2]. These removals push no undo.
	/// </summary>
	public void UpdateEmptyCard()
	{
		HandStrengthCardViewModel last = this.Cards.Last();
		if (!last.IsEmpty)
		{
			// adding new card when all cards including last card are not empty
			AddCard(new HandStrengthCardViewModel(new HandStrengthCard
				{
					Items = new List<ProtoObject>
					{
						new HandStrengthCardCell()
					}
				}, this._undoRedoManager, this)
			);
		}
		else
		{
			// when last element is empty, but previous is not, we should leave both, because it is button for new empty card
			if (this.Cards.Count > 1)
			{
				if (this.Cards.PrevLast().IsEmpty)
				{
					// leaving single last empty card
					this.Cards.Remove(last);
				}
			}
		}
		last = this.Cards.LastOrDefault((HandStrengthCardViewModel x) => x.IsEmpty);
		this.Cards.Remove((HandStrengthCardViewModel x) => x != last && x.IsEmpty);
	}

	public void ClearSelection()
	{
		foreach (HandStrengthCardViewModel card in this.Cards)
		{
			// I want unselect all childs, because currently some cells have combobox selected on Edit status, and after user will select 
			// another cart (or container), those cells will be in edit mode too. That looks weird, and need to prevent it.
			// To do this we are unselecting all cells. Because parent cards (including root card) can be unselected cell must be in Edit status.
			card.IsSelected = false;
			card.UnselectAllChildren();
		}
		this.SelectedCard = null;
	}

	public void UpdateFirstCard()
	{
		using (IEnumerator<HandStrengthCardViewModel> enumerator = this.Cards.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				enumerator.Current.IsFirstItem = false;
			}
		}
		// Throws when Cards is empty.
		this.Cards[0].IsFirstItem = true;
	}

	public HandStrengthCardViewModel GetRootCard(object item)
	{
		// Returns the first top-level card that is the item or contains it, or null.
		return Enumerable.FirstOrDefault(this.Cards, (HandStrengthCardViewModel x) =>
		{
			if (x != item)
			{
				// if there is no such child then it is no root card
				return x.ContainsChild(item);
			}

			return true;
		});
	}

	public override void SetModel(HandStrengthCard model)
	{
		// Ensures the model has an item, because the first cell of the first card is selected
		// below. Cards.Add appends to any cards already present.
		if (model.Items.Count == 0)
		{
			model.Items.Add(new HandStrengthCardCell());
		}
		Cards.Add(new HandStrengthCardViewModel(model, _undoRedoManager, this));
		UpdateEmptyCard();
		Cards.First().GetAllCells().First().IsSelected = true;
		SelectedCard = Enumerable.First(Cards);
		checkIfDefault();
		updateMaxCardsTreeLevel();
	}

	public override HandStrengthCard GetModel(HandStrengthCard model)
	{
		// Ignores its parameter and returns only the first non-empty top-level card's model, or
		// null when all cards are empty.
		return Enumerable.FirstOrDefault(Cards, (HandStrengthCardViewModel x) => !x.IsEmpty)?.GetModel();
	}

	private void checkIfDefault()
	{
		IsDefault = this.Cards.All((HandStrengthCardViewModel x) => x.IsEmpty);
	}

	public IEnumerable<HandStrengthCardViewModel> GetAllCards()
	{
		// Union drops duplicates, so each card is listed once.
		return Enumerable.Union(this.Cards, Enumerable.SelectMany(this.Cards, (HandStrengthCardViewModel x) => x.GetAllCards()));
	}

	private void updateMaxCardsTreeLevel()
	{
		Enumerable.ToList(this.Cards).ForEach(delegate(HandStrengthCardViewModel x)
		{
			// Top-level cards are set to level 1 before UpdateChildTreeLevels sets the levels
			// below them.
			x.TreeLevel = 1;
			x.UpdateChildTreeLevels();
		});
		this.MaxCardsTreeLevel = this.GetAllCards().MaxOrDefault((HandStrengthCardViewModel x) => x.TreeLevel);
	}

	private void updateIsRootCard()
	{
		this.Cards.ForEach(delegate(HandStrengthCardViewModel x)
		{
			// Marks each top-level card as a root, then unmarks every card its GetAllCards
			// returns.
			x.IsRootCard = true;
			x.GetAllCards().ForEach(delegate(HandStrengthCardViewModel y)
			{
				y.IsRootCard = false;
			});
		});
	}

	private void cardsCollectionChanged(object o, NotifyCollectionChangedEventArgs e)
	{
		// order based on XAML requirement ;-(
		updateIsRootCard();
		UpdateFirstCard();
		updateMaxCardsTreeLevel();
		checkIfDefault();
	}

	private void cardIsEmptyChanged(HandStrengthCardViewModel card)
	{
		// Handlers outlive removal from Cards, so cards that are no longer top-level are ignored
		// here. UpdateEmptyCard may change Cards, which also fires cardsCollectionChanged.
		if (this.Cards.Contains(card))
		{
			UpdateEmptyCard();
			checkIfDefault();
			updateIsRootCard();
		}
	}

	/// <summary>
	/// Attached to IsEmptyChanged, so emptiness changes also refresh tree levels and root flags.
	/// </summary>
	private void card_PropertyChanged(HandStrengthCardViewModel o)
	{
		updateMaxCardsTreeLevel();
		updateIsRootCard();
	}
}
