/*
 * Edits one ActionInFilter through bindable flags and RangeViewModel instances. SetModel reads the
 * model's Type, positions, stat ranges and Pars entries into these fields. GetModel writes them
 * back: it clears Pars and re-adds only the flags that are on and the range bounds that differ
 * from their defaults. A boolean option is stored as the presence of a Pars key with value 1.0,
 * and a numeric range as optional left and right keys. Several ranges pick between BB and M keys
 * by a unit flag derived from which keys exist. Every range, the positions view model and the
 * stat-range list report edits to UpdateIsDefault, which keeps IsDefault in step with the rebuilt
 * model.
 */
using System.Collections.Generic;

using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor;
using ZenreVex.Poker;
using Common;

namespace ZenreVex.FilterEditor;

/// <summary>
/// Editor state for one ActionInFilter. As an ISelectable it also announces its selection changes
/// to other listeners through the event aggregator.
/// </summary>
public class ActionInFilterViewModel : ViewModelBase<ActionInFilter>, ISelectable
{
	/// <summary>
	/// True only while SetModel runs. UpdateIsDefault returns at once while it is set, so a change
	/// notification raised mid-load never runs GetModel before every range field has been assigned.
	/// SetupRange reads each range's Left and Right, so an unassigned range would be dereferenced.
	/// </summary>
	private bool _isLoading;

	/// <summary>
	/// Editor-level action kind. SetModel builds it from model.Type together with
	/// model.IsPlayersAction, and GetModel maps it back to an action type.
	/// </summary>
	private FilterActionTypes _filterActionType;

	private bool _isHerosAction;

	private bool _isSelected;

	private bool _isDefault;

	private PositionsDialogViewModel _positions;

	/// <summary>
	/// Copied straight to and from the model; it is not stored in Pars.
	/// </summary>
	private bool _isStatRangesAppliedToLeftVillains;

	private ListViewModel<FilterStatRange, FilterStatRangeViewModel> _statRanges;

	private bool _isFirstNonFoldActionOnStreet;

	private bool _isLastNonFoldActionOnStreet;

	private bool _isFirstPlayersActionOnStreet;

	private bool _isLastPlayersActionOnStreet;

	private bool _isInPositionToEveryone;

	private bool _isOutOfPositionToEveryone;

	/// <summary>
	/// _isStacksizeInBB and _isStacksizeInM are loaded as complements. M is on when either M key
	/// exists in Pars, and BB is its negation; together they choose the key pair that
	/// StacksizeRange is read from and written to.
	/// </summary>
	private bool _isStacksizeInBB;

	private bool _isStacksizeInM;

	private RangeViewModel _stacksizeRange;

	private RangeViewModel _stacksizeToInitialPotRange;

	/// <summary>
	/// Unit pair for EffStacksizeRange, loaded the same complementary way from the EffStacksizeInM
	/// keys.
	/// </summary>
	private bool _isEffStacksizeInBB;

	private bool _isEffStacksizeInM;

	private RangeViewModel _effStacksizeRange;

	/// <summary>
	/// Unit pair for _effStacksizeAmonthVpipedRange, decided by whether either
	/// EffStacksizeAmongVpipedInM key is present.
	/// </summary>
	private bool _isEffStacksizeAmongVpipedInBB;

	private bool _isEffStacksizeAmongVpipedInM;

	private RangeViewModel _effStacksizeAmonthVpipedRange;

	private RangeViewModel _effStacksizeToPotRange;

	private RangeViewModel _effStacksizeToPrevVillActionRange;

	private RangeViewModel _effStacksizeToInitialPotRange;

	/// <summary>
	/// Unit pair for BetSizeRange, decided by whether either AmountInM key is present.
	/// </summary>
	private bool _isBetSizeInBB;

	private bool _isBetSizeInM;

	private RangeViewModel _betSizeRange;

	private RangeViewModel _betSizeToPotRange;

	private RangeViewModel _betSizeToInitialPotOnStreetRange;

	private RangeViewModel _betSizeToPrevVillActionRange;

	private RangeViewModel _betSizeToEffStackRange;

	private bool _excludeAllIn;

	private bool _onlyAllin;

	private bool _isHero;

	private bool _isNotHero;

	private bool _isHeroInHand;

	private bool _isReg;

	private bool _isFish;

	private bool _isFishOrAtLeastOneRegLeft;

	private RangeViewModel _potBeforeActionRange;

	/// <summary>
	/// Copied to and from the model as is; the choices offered for it are the values in
	/// _availablePlayerIds.
	/// </summary>
	private int _playerId;

	private bool _isFirstRaiseOnStreet;

	private bool _isInPositionToPlayersVpiped;

	private bool _isOutOfPositionToPlayersVpiped;

	/// <summary>
	/// SetModel fills it with the six values 0 through 5, whatever the model holds; GetModel never
	/// writes it to the model.
	/// </summary>
	private List<int> _availablePlayerIds;

	/// <summary>
	/// Loaded with a 2 to 10 default instead of zero to infinity, so it gets no Pars keys while it
	/// stays at 2 to 10.
	/// </summary>
	private RangeViewModel _playersLeftInHand;

	/// <summary>
	/// Posted and not-posted straddle are separate flags, each with its own Pars key. On load,
	/// PostedStraddle takes precedence.
	/// </summary>
	private bool _postedStraddle;

	private bool _notPostedStraddle;

	private bool _isLimp;

	private bool _isNotLimp;

	private bool _isCall;

	/// <summary>
	/// Plain stored value; its setter raises no PropertyChanged.
	/// </summary>
	public FilterActionTypes FilterActionType
	{
		get
		{
			return _filterActionType;
		}
		set
		{
			_filterActionType = value;
		}
	}

	public bool IsHerosAction
	{
		get
		{
			return _isHerosAction;
		}
		set
		{
			_isHerosAction = value;
		}
	}

	public bool IsSelected
	{
		get
		{
			return _isSelected;
		}
		set
		{
			// The value is compared before it is assigned, so the selected and unselected events
			// fire only on a real transition. PropertyChanged is still raised on every set, even
			// when the value is unchanged.
			bool changed = _isSelected != value;
			_isSelected = value;
			RaisePropertyChanged("IsSelected");
			// A false-to-true change publishes ActionInFilterSelected with this instance. A
			// true-to-false change publishes ActionInFilterUnselected. Setting the same value
			// again publishes neither.
			if (changed && value)
			{
				Workflow.EventAggregator.GetEvent<ActionInFilterSelected>().Publish(this);
			}
			if (changed && !value)
			{
				Workflow.EventAggregator.GetEvent<ActionInFilterUnselected>().Publish(this);
			}
		}
	}

	/// <summary>
	/// Mirrors whether the rebuilt model reports IsDefault(). UpdateIsDefault keeps it current; it
	/// is not derived from the individual flags here.
	/// </summary>
	public bool IsDefault
	{
		get
		{
			return _isDefault;
		}
		set
		{
			_isDefault = value;
			RaisePropertyChanged("IsDefault");
		}
	}

	/// <summary>
	/// SetModel replaces this instance and subscribes UpdateIsDefault to the new object's
	/// PropertyChanged.
	/// </summary>
	public PositionsDialogViewModel Positions
	{
		get
		{
			return _positions;
		}
		set
		{
			_positions = value;
			RaisePropertyChanged("Positions");
		}
	}

	public bool IsStatRangesAppliedToLeftVillains
	{
		get
		{
			return _isStatRangesAppliedToLeftVillains;
		}
		set
		{
			_isStatRangesAppliedToLeftVillains = value;
			RaisePropertyChanged("IsStatRangesAppliedToLeftVillains");
		}
	}

	/// <summary>
	/// SetModel replaces this list; its Items.CollectionChanged is wired to UpdateIsDefault, so
	/// adding or removing stat ranges updates IsDefault.
	/// </summary>
	public ListViewModel<FilterStatRange, FilterStatRangeViewModel> StatRanges
	{
		get
		{
			return _statRanges;
		}
		set
		{
			_statRanges = value;
			RaisePropertyChanged("StatRanges");
		}
	}

	public bool IsFirstNonFoldActionOnStreet
	{
		get
		{
			return _isFirstNonFoldActionOnStreet;
		}
		set
		{
			_isFirstNonFoldActionOnStreet = value;
			RaisePropertyChanged("IsFirstNonFoldActionOnStreet");
		}
	}

	public bool IsLastNonFoldActionOnStreet
	{
		get
		{
			return _isLastNonFoldActionOnStreet;
		}
		set
		{
			_isLastNonFoldActionOnStreet = value;
			RaisePropertyChanged("IsLastNonFoldActionOnStreet");
		}
	}

	public bool IsFirstPlayersActionOnStreet
	{
		get
		{
			return _isFirstPlayersActionOnStreet;
		}
		set
		{
			_isFirstPlayersActionOnStreet = value;
			RaisePropertyChanged("IsFirstPlayersActionOnStreet");
		}
	}

	public bool IsLastPlayersActionOnStreet
	{
		get
		{
			return _isLastPlayersActionOnStreet;
		}
		set
		{
			_isLastPlayersActionOnStreet = value;
			RaisePropertyChanged("IsLastPlayersActionOnStreet");
		}
	}

	public bool IsInPositionToEveryone
	{
		get
		{
			return _isInPositionToEveryone;
		}
		set
		{
			_isInPositionToEveryone = value;
			RaisePropertyChanged("IsInPositionToEveryone");
		}
	}

	public bool IsOutOfPositionToEveryone
	{
		get
		{
			return _isOutOfPositionToEveryone;
		}
		set
		{
			_isOutOfPositionToEveryone = value;
			RaisePropertyChanged("IsOutOfPositionToEveryone");
		}
	}

	public bool IsStacksizeInBB
	{
		get
		{
			return _isStacksizeInBB;
		}
		set
		{
			_isStacksizeInBB = value;
			RaisePropertyChanged("IsStacksizeInBB");
		}
	}

	public bool IsStacksizeInM
	{
		get
		{
			return _isStacksizeInM;
		}
		set
		{
			_isStacksizeInM = value;
			RaisePropertyChanged("IsStacksizeInM");
		}
	}

	/// <summary>
	/// Holds bounds in BB or M according to IsStacksizeInBB. Changing the unit flag does not
	/// convert the numbers; it only changes which Pars keys GetModel writes them under.
	/// </summary>
	public RangeViewModel StacksizeRange
	{
		get
		{
			return _stacksizeRange;
		}
		set
		{
			_stacksizeRange = value;
			RaisePropertyChanged("StacksizeRange");
		}
	}

	public RangeViewModel StacksizeToInitialPotRange
	{
		get
		{
			return _stacksizeToInitialPotRange;
		}
		set
		{
			_stacksizeToInitialPotRange = value;
			RaisePropertyChanged("StacksizeToInitialPotRange");
		}
	}

	public bool IsEffStacksizeInBB
	{
		get
		{
			return _isEffStacksizeInBB;
		}
		set
		{
			_isEffStacksizeInBB = value;
			RaisePropertyChanged("IsEffStackOnFirstActionInBB");
		}
	}

	public bool IsEffStacksizeInM
	{
		get
		{
			return _isEffStacksizeInM;
		}
		set
		{
			_isEffStacksizeInM = value;
			RaisePropertyChanged("IsInitialEffStacksizeInM");
		}
	}

	public RangeViewModel EffStacksizeRange
	{
		get
		{
			return _effStacksizeRange;
		}
		set
		{
			_effStacksizeRange = value;
			RaisePropertyChanged("EffStackOnFirstActionRange");
		}
	}

	public bool IsEffStacksizeAmongVpipedInBB
	{
		get
		{
			return _isEffStacksizeAmongVpipedInBB;
		}
		set
		{
			_isEffStacksizeAmongVpipedInBB = value;
			RaisePropertyChanged("IsEffStackOnFirstActionAmongVpipedInBB");
		}
	}

	public bool IsEffStacksizeAmongVpipedInM
	{
		get
		{
			return _isEffStacksizeAmongVpipedInM;
		}
		set
		{
			_isEffStacksizeAmongVpipedInM = value;
			RaisePropertyChanged("IsEffStackOnFirstActionAmongVpipedInM");
		}
	}

	public RangeViewModel EffStacksizeAmonthVpipedRange
	{
		get
		{
			return _effStacksizeAmonthVpipedRange;
		}
		set
		{
			_effStacksizeAmonthVpipedRange = value;
			RaisePropertyChanged("EffStacksizeAmonthVpipedRange");
		}
	}

	public RangeViewModel EffStacksizeToPotRange
	{
		get
		{
			return _effStacksizeToPotRange;
		}
		set
		{
			_effStacksizeToPotRange = value;
			RaisePropertyChanged("EffStacksizeToPotRange");
		}
	}

	public RangeViewModel EffStacksizeToPrevVillActionRange
	{
		get
		{
			return _effStacksizeToPrevVillActionRange;
		}
		set
		{
			_effStacksizeToPrevVillActionRange = value;
			RaisePropertyChanged("EffStacksizeToPrevVillActionRange");
		}
	}

	public RangeViewModel EffStacksizeToInitialPotRange
	{
		get
		{
			return _effStacksizeToInitialPotRange;
		}
		set
		{
			_effStacksizeToInitialPotRange = value;
			RaisePropertyChanged("EffStacksizeToInitialPotRange");
		}
	}

	public bool IsBetSizeInBB
	{
		get
		{
			return _isBetSizeInBB;
		}
		set
		{
			_isBetSizeInBB = value;
			RaisePropertyChanged("IsBetSizeInBB");
		}
	}

	public bool IsBetSizeInM
	{
		get
		{
			return _isBetSizeInM;
		}
		set
		{
			_isBetSizeInM = value;
			RaisePropertyChanged("IsBetSizeInM");
		}
	}

	public RangeViewModel BetSizeRange
	{
		get
		{
			return _betSizeRange;
		}
		set
		{
			_betSizeRange = value;
			RaisePropertyChanged("BetSizeRange");
		}
	}

	public RangeViewModel BetSizeToPotRange
	{
		get
		{
			return _betSizeToPotRange;
		}
		set
		{
			_betSizeToPotRange = value;
			RaisePropertyChanged("BetSizeToPotRange");
		}
	}

	public RangeViewModel BetSizeToInitialPotOnStreetRange
	{
		get
		{
			return _betSizeToInitialPotOnStreetRange;
		}
		set
		{
			_betSizeToInitialPotOnStreetRange = value;
			RaisePropertyChanged("BetSizeToInitialPotOnStreetRange");
		}
	}

	public RangeViewModel BetSizeToPrevVillActionRange
	{
		get
		{
			return _betSizeToPrevVillActionRange;
		}
		set
		{
			_betSizeToPrevVillActionRange = value;
			RaisePropertyChanged("BetSizeToPrevVillActionRange");
		}
	}

	public RangeViewModel BetSizeToEffStackRange
	{
		get
		{
			return _betSizeToEffStackRange;
		}
		set
		{
			_betSizeToEffStackRange = value;
			RaisePropertyChanged("BetSizeToEffStackRange");
		}
	}

	public bool ExcludeAllIn
	{
		get
		{
			return _excludeAllIn;
		}
		set
		{
			_excludeAllIn = value;
			RaisePropertyChanged("ExcludeAllIn");
		}
	}

	public bool OnlyAllin
	{
		get
		{
			return _onlyAllin;
		}
		set
		{
			_onlyAllin = value;
			RaisePropertyChanged("OnlyAllin");
		}
	}

	public bool IsHero
	{
		get
		{
			return _isHero;
		}
		set
		{
			_isHero = value;
			RaisePropertyChanged("IsHero");
		}
	}

	public bool IsNotHero
	{
		get
		{
			return _isNotHero;
		}
		set
		{
			_isNotHero = value;
			RaisePropertyChanged("IsNotHero");
		}
	}

	public bool IsHeroInHand
	{
		get
		{
			return _isHeroInHand;
		}
		set
		{
			_isHeroInHand = value;
			RaisePropertyChanged("IsHeroInHand");
		}
	}

	public bool IsReg
	{
		get
		{
			return _isReg;
		}
		set
		{
			_isReg = value;
			RaisePropertyChanged("IsReg");
		}
	}

	public bool IsFish
	{
		get
		{
			return _isFish;
		}
		set
		{
			_isFish = value;
			RaisePropertyChanged("IsFish");
		}
	}

	public bool IsFishOrAtLeastOneRegLeft
	{
		get
		{
			return _isFishOrAtLeastOneRegLeft;
		}
		set
		{
			_isFishOrAtLeastOneRegLeft = value;
			RaisePropertyChanged("IsFishOrAtLeastOneRegLeft");
		}
	}

	public RangeViewModel PotBeforeActionRange
	{
		get
		{
			return _potBeforeActionRange;
		}
		set
		{
			_potBeforeActionRange = value;
			RaisePropertyChanged("PotBeforeActionRange");
		}
	}

	public int PlayerId
	{
		get
		{
			return _playerId;
		}
		set
		{
			_playerId = value;
			RaisePropertyChanged("PlayerId");
		}
	}

	public bool IsFirstRaiseOnStreet
	{
		get
		{
			return _isFirstRaiseOnStreet;
		}
		set
		{
			_isFirstRaiseOnStreet = value;
			RaisePropertyChanged("IsFirstRaiseOnStreet");
		}
	}

	public bool IsInPositionToPlayersVpiped
	{
		get
		{
			return _isInPositionToPlayersVpiped;
		}
		set
		{
			_isInPositionToPlayersVpiped = value;
			RaisePropertyChanged("IsInPositionToPlayersVpiped");
		}
	}

	public bool IsOutOfPositionToPlayersVpiped
	{
		get
		{
			return _isOutOfPositionToPlayersVpiped;
		}
		set
		{
			_isOutOfPositionToPlayersVpiped = value;
			RaisePropertyChanged("IsOutOfPositionToPlayersVpiped");
		}
	}

	public List<int> AvailablePlayerIds
	{
		get
		{
			return _availablePlayerIds;
		}
		set
		{
			_availablePlayerIds = value;
		}
	}

	public RangeViewModel PlayersLeftInHand
	{
		get
		{
			return _playersLeftInHand;
		}
		set
		{
			_playersLeftInHand = value;
			RaisePropertyChanged("PlayersLeftInHand");
		}
	}

	public bool PostedStraddle
	{
		get
		{
			return _postedStraddle;
		}
		set
		{
			_postedStraddle = value;
			RaisePropertyChanged("PostedStraddle");
		}
	}

	public bool NotPostedStraddle
	{
		get
		{
			return _notPostedStraddle;
		}
		set
		{
			_notPostedStraddle = value;
			RaisePropertyChanged("NotPostedStraddle");
		}
	}

	public bool IsLimp
	{
		get
		{
			return _isLimp;
		}
		set
		{
			_isLimp = value;
			RaisePropertyChanged("IsLimp");
		}
	}

	public bool IsNotLimp
	{
		get
		{
			return _isNotLimp;
		}
		set
		{
			_isNotLimp = value;
			RaisePropertyChanged("IsNotLimp");
		}
	}

	public bool IsCall
	{
		get
		{
			return _isCall;
		}
		set
		{
			_isCall = value;
			RaisePropertyChanged("IsCall");
		}
	}

	/// <summary>
	/// Hands the model, the setModel flag and the parent to ViewModelBase; all field setup happens
	/// in SetModel.
	/// </summary>
	public ActionInFilterViewModel(ActionInFilter model, bool setModel, object parent)
		: base(model, setModel, parent)
	{
	}

	/// <summary>
	/// Loads every editor field from the model and wires UpdateIsDefault to the new positions,
	/// stat-range list and ranges. It ends by computing IsDefault once, after the loading guard is
	/// cleared.
	/// </summary>
	public override void SetModel(ActionInFilter model)
	{
		// Keeps UpdateIsDefault quiet until all ranges exist, because GetModel reads each of them.
		_isLoading = true;
		FilterActionType = FilterActionTypesHelper.GetType(model.Type, model.IsPlayersAction);
		IsHerosAction = model.IsPlayersAction;
		Positions = new PositionsDialogViewModel(model.Positions);
		// An anonymous handler, so each SetModel call attaches a fresh subscription to the newly
		// created positions object.
		Positions.PropertyChanged += delegate
		{
			UpdateIsDefault();
		};
		StatRanges = new ListViewModel<FilterStatRange, FilterStatRangeViewModel>(model.StatRanges, null, (FilterStatRange statRange) => new FilterStatRangeViewModel(statRange, true, null));
		IsStatRangesAppliedToLeftVillains = model.IsStatRangesAppliedToLeftVillains;
		PlayerId = model.PlayerId;
		AvailablePlayerIds = new List<int> { 0, 1, 2, 3, 4, 5 };
		// Boolean options are read by key presence only; the stored value is never inspected, so
		// GetModelValue's 1.0 round-trips as true.
		IsFirstNonFoldActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsFirstNonFoldActionOnStreet);
		IsLastNonFoldActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsLastNonFoldActionOnStreet);
		IsFirstRaiseOnStreet = model.Pars.ContainsKey(ActionParameters.IsFirstRaiseOnStreet);
		IsInPositionToEveryone = model.Pars.ContainsKey(ActionParameters.IsInPositionToEveryone);
		IsOutOfPositionToEveryone = model.Pars.ContainsKey(ActionParameters.IsOutOfPositionToEveryone);
		IsInPositionToPlayersVpiped = model.Pars.ContainsKey(ActionParameters.IsInPositionPostflopToAllVpiped);
		IsOutOfPositionToPlayersVpiped = model.Pars.ContainsKey(ActionParameters.IsOutOfPositionPostflopToAllVpiped);
		IsFirstPlayersActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsFirstPlayersActionOnStreet);
		IsLastPlayersActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsLastPlayersActionOnStreet);
		// Any M key makes the bet size M-based; with neither M key present, including an empty
		// Pars, BB is used. For example, Pars holding only AmountInMRight = 20 gives IsBetSizeInM
		// true and BetSizeRange from the default left bound to 20, and any AmountInBB keys are
		// then ignored.
		IsBetSizeInM = model.Pars.ContainsKey(ActionParameters.AmountInMLeft) || model.Pars.ContainsKey(ActionParameters.AmountInMRight);
		IsBetSizeInBB = !IsBetSizeInM;
		// NotPostedStraddle is read only when PostedStraddle is absent, so a model holding both
		// keys loads with just PostedStraddle set.
		PostedStraddle = model.Pars.ContainsKey(ActionParameters.PostedStraddle);
		if (!PostedStraddle)
		{
			NotPostedStraddle = model.Pars.ContainsKey(ActionParameters.NotPostedStraddle);
		}
		IsLimp = model.Pars.ContainsKey(ActionParameters.IsLimp);
		// The same precedence applies to limps: IsNotLimp is read only when the IsLimp key is
		// absent.
		if (!IsLimp)
		{
			IsNotLimp = model.Pars.ContainsKey(ActionParameters.IsNotLimp);
		}
		if (IsBetSizeInBB)
		{
			BetSizeRange = CreateRange(model, ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight);
		}
		else
		{
			BetSizeRange = CreateRange(model, ActionParameters.AmountInMLeft, ActionParameters.AmountInMRight);
		}
		BetSizeToPotRange = CreateRange(model, ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight);
		BetSizeToInitialPotOnStreetRange = CreateRange(model, ActionParameters.AmountToInitialPotLeft, ActionParameters.AmountToInitialPotRight);
		// This ratio defaults to 0 to 1 rather than zero to infinity, and the next line forbids an
		// infinite right bound. With neither key present the range is exactly 0 to 1 and writes
		// nothing back.
		BetSizeToEffStackRange = CreateRange(model, ActionParameters.BetSizeToEffStackLeft, ActionParameters.BetSizeToEffStackRight, new Range(0.0, 1.0));
		BetSizeToEffStackRange.IsRightInfinityPossible = false;
		BetSizeToPrevVillActionRange = CreateRange(model, ActionParameters.AmountToPrevActionLeft, ActionParameters.AmountToPrevActionRight);
		IsHero = model.Pars.ContainsKey(ActionParameters.IsHeroByNickname);
		PotBeforeActionRange = CreateRange(model, ActionParameters.PotBeforeActionLeft, ActionParameters.PotBeforeActionRight);
		StacksizeToInitialPotRange = CreateRange(model, ActionParameters.StacksizeToInitPotLeft, ActionParameters.StacksizeToInitPotRight);
		IsStacksizeInM = model.Pars.ContainsKey(ActionParameters.StacksizeInMLeft) || model.Pars.ContainsKey(ActionParameters.StacksizeInMRight);
		IsStacksizeInBB = !IsStacksizeInM;
		if (IsStacksizeInBB)
		{
			StacksizeRange = CreateRange(model, ActionParameters.StacksizeInBBLeft, ActionParameters.StacksizeInBBRight);
		}
		else
		{
			StacksizeRange = CreateRange(model, ActionParameters.StacksizeInMLeft, ActionParameters.StacksizeInMRight);
		}
		IsEffStacksizeInM = model.Pars.ContainsKey(ActionParameters.EffStacksizeInMLeft) || model.Pars.ContainsKey(ActionParameters.EffStacksizeInMRight);
		IsEffStacksizeInBB = !IsEffStacksizeInM;
		if (IsEffStacksizeInBB)
		{
			EffStacksizeRange = CreateRange(model, ActionParameters.EffStacksizeInBBLeft, ActionParameters.EffStacksizeInBBRight);
		}
		else
		{
			EffStacksizeRange = CreateRange(model, ActionParameters.EffStacksizeInMLeft, ActionParameters.EffStacksizeInMRight);
		}
		EffStacksizeToPotRange = CreateRange(model, ActionParameters.EffStacksizeToPotLeft, ActionParameters.EffStacksizeToPotRight);
		EffStacksizeToPrevVillActionRange = CreateRange(model, ActionParameters.EffStacksizeToPrevActionLeft, ActionParameters.EffStacksizeToPrevActionRight);
		EffStacksizeToInitialPotRange = CreateRange(model, ActionParameters.EffStacksizeToInitPotLeft, ActionParameters.EffStacksizeToInitPotRight);
		IsEffStacksizeAmongVpipedInM = model.Pars.ContainsKey(ActionParameters.EffStacksizeAmongVpipedInMLeft) || model.Pars.ContainsKey(ActionParameters.EffStacksizeAmongVpipedInMRight);
		IsEffStacksizeAmongVpipedInBB = !IsEffStacksizeAmongVpipedInM;
		if (IsEffStacksizeAmongVpipedInBB)
		{
			EffStacksizeAmonthVpipedRange = CreateRange(model, ActionParameters.EffStacksizeAmongVpipedInBBLeft, ActionParameters.EffStacksizeAmongVpipedInBBRight);
		}
		else
		{
			EffStacksizeAmonthVpipedRange = CreateRange(model, ActionParameters.EffStacksizeAmongVpipedInMLeft, ActionParameters.EffStacksizeAmongVpipedInMRight);
		}
		OnlyAllin = model.Pars.ContainsKey(ActionParameters.OnlyAllin);
		ExcludeAllIn = model.Pars.ContainsKey(ActionParameters.ExcludeAllin);
		IsReg = model.Pars.ContainsKey(ActionParameters.IsReg);
		IsFish = model.Pars.ContainsKey(ActionParameters.IsFish);
		IsFishOrAtLeastOneRegLeft = model.Pars.ContainsKey(ActionParameters.IsFishOrAtLeast2RegsLeft);
		IsHeroInHand = model.Pars.ContainsKey(ActionParameters.IsHeroLeftInHand);
		IsNotHero = model.Pars.ContainsKey(ActionParameters.IsNotHeroByNickname);
		// Players left in hand default to 2 to 10. DisableRightInfinity is applied to the new
		// range, and its result is what gets stored.
		PlayersLeftInHand = CreateRange(model, ActionParameters.PlayersLeftInHandLeft, ActionParameters.PlayersLeftInHandRight, new Range(2.0, 10.0)).DisableRightInfinity();
		// Subscribed after every range and list is built, so only later edits to the stat-range
		// list reach UpdateIsDefault.
		StatRanges.Items.CollectionChanged += delegate
		{
			UpdateIsDefault();
		};
		// Derived from the raw model Type compared with ActionTypes.Call, not from
		// FilterActionType.
		IsCall = model.Type == ActionTypes.Call;
		// Clears the guard just before the one IsDefault computation that loading performs.
		_isLoading = false;
		UpdateIsDefault();
	}

	/// <summary>
	/// Writes the editor state into the model. Scalar fields are copied, then Pars is cleared and
	/// rebuilt from flags that are on and range bounds that differ from their defaults. An editor
	/// left entirely at defaults therefore adds no Pars entries.
	/// </summary>
	public override ActionInFilter GetModel(ActionInFilter model)
	{
		model.Type = FilterActionTypesHelper.GetActionType(FilterActionType);
		model.IsPlayersAction = IsHerosAction;
		model.Positions = Positions.GetModel();
		model.StatRanges = StatRanges.GetModel();
		model.IsStatRangesAppliedToLeftVillains = IsStatRangesAppliedToLeftVillains;
		model.PlayerId = PlayerId;
		// Clearing first removes the keys of options that have since been switched off; every
		// remaining key is then added again from the current editor state.
		model.Pars.Clear();
		GetModelValue(IsFirstNonFoldActionOnStreet, ActionParameters.IsFirstNonFoldActionOnStreet);
		GetModelValue(IsLastNonFoldActionOnStreet, ActionParameters.IsLastNonFoldActionOnStreet);
		GetModelValue(IsFirstPlayersActionOnStreet, ActionParameters.IsFirstPlayersActionOnStreet);
		GetModelValue(IsLastPlayersActionOnStreet, ActionParameters.IsLastPlayersActionOnStreet);
		GetModelValue(IsFirstRaiseOnStreet, ActionParameters.IsFirstRaiseOnStreet);
		GetModelValue(IsInPositionToEveryone, ActionParameters.IsInPositionToEveryone);
		GetModelValue(IsOutOfPositionToEveryone, ActionParameters.IsOutOfPositionToEveryone);
		GetModelValue(IsInPositionToPlayersVpiped, ActionParameters.IsInPositionPostflopToAllVpiped);
		GetModelValue(IsOutOfPositionToPlayersVpiped, ActionParameters.IsOutOfPositionPostflopToAllVpiped);
		GetModelValue(PostedStraddle, ActionParameters.PostedStraddle);
		GetModelValue(NotPostedStraddle, ActionParameters.NotPostedStraddle);
		GetModelValue(IsLimp, ActionParameters.IsLimp);
		GetModelValue(IsNotLimp, ActionParameters.IsNotLimp);
		// The unit flag picks the key pair that receives BetSizeRange, mirroring the choice
		// SetModel made, so the same numbers load back under the same unit.
		if (IsBetSizeInBB)
		{
			SetupRange(BetSizeRange, ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight);
		}
		else
		{
			SetupRange(BetSizeRange, ActionParameters.AmountInMLeft, ActionParameters.AmountInMRight);
		}
		SetupRange(BetSizeToPotRange, ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight);
		SetupRange(BetSizeToEffStackRange, ActionParameters.BetSizeToEffStackLeft, ActionParameters.BetSizeToEffStackRight);
		SetupRange(BetSizeToInitialPotOnStreetRange, ActionParameters.AmountToInitialPotLeft, ActionParameters.AmountToInitialPotRight);
		SetupRange(BetSizeToPrevVillActionRange, ActionParameters.AmountToPrevActionLeft, ActionParameters.AmountToPrevActionRight);
		if (IsStacksizeInBB)
		{
			SetupRange(StacksizeRange, ActionParameters.StacksizeInBBLeft, ActionParameters.StacksizeInBBRight);
		}
		else
		{
			SetupRange(StacksizeRange, ActionParameters.StacksizeInMLeft, ActionParameters.StacksizeInMRight);
		}
		SetupRange(StacksizeToInitialPotRange, ActionParameters.StacksizeToInitPotLeft, ActionParameters.StacksizeToInitPotRight);
		if (IsEffStacksizeInBB)
		{
			SetupRange(EffStacksizeRange, ActionParameters.EffStacksizeInBBLeft, ActionParameters.EffStacksizeInBBRight);
		}
		else
		{
			SetupRange(EffStacksizeRange, ActionParameters.EffStacksizeInMLeft, ActionParameters.EffStacksizeInMRight);
		}
		if (IsEffStacksizeAmongVpipedInBB)
		{
			SetupRange(EffStacksizeAmonthVpipedRange, ActionParameters.EffStacksizeAmongVpipedInBBLeft, ActionParameters.EffStacksizeAmongVpipedInBBRight);
		}
		else
		{
			SetupRange(EffStacksizeAmonthVpipedRange, ActionParameters.EffStacksizeAmongVpipedInMLeft, ActionParameters.EffStacksizeAmongVpipedInMRight);
		}
		SetupRange(EffStacksizeToPotRange, ActionParameters.EffStacksizeToPotLeft, ActionParameters.EffStacksizeToPotRight);
		SetupRange(EffStacksizeToPrevVillActionRange, ActionParameters.EffStacksizeToPrevActionLeft, ActionParameters.EffStacksizeToPrevActionRight);
		SetupRange(EffStacksizeToInitialPotRange, ActionParameters.EffStacksizeToInitPotLeft, ActionParameters.EffStacksizeToInitPotRight);
		// The 2 to 10 default set in SetModel is what SetupRange compares against here, so a count
		// range left at 2 to 10 stores no keys.
		SetupRange(PlayersLeftInHand, ActionParameters.PlayersLeftInHandLeft, ActionParameters.PlayersLeftInHandRight);
		GetModelValue(OnlyAllin, ActionParameters.OnlyAllin);
		GetModelValue(ExcludeAllIn, ActionParameters.ExcludeAllin);
		GetModelValue(IsFish, ActionParameters.IsFish);
		GetModelValue(IsReg, ActionParameters.IsReg);
		GetModelValue(IsFishOrAtLeastOneRegLeft, ActionParameters.IsFishOrAtLeast2RegsLeft);
		GetModelValue(IsHero, ActionParameters.IsHeroByNickname);
		GetModelValue(IsNotHero, ActionParameters.IsNotHeroByNickname);
		GetModelValue(IsHeroInHand, ActionParameters.IsHeroLeftInHand);
		return model;
	}

	/// <summary>
	/// Adds the left and right bounds to base.Model.Pars separately, each only when it differs from
	/// the range's default by more than 1e-6. For example, PlayersLeftInHand edited to 3 to 10
	/// against a 2 to 10 default adds only PlayersLeftInHandLeft = 3; on the next load, CreateRange
	/// restores the 10 from the default.
	/// </summary>
	private void SetupRange(RangeViewModel rangeViewModel, ActionParameters minPar, ActionParameters maxPar)
	{
		if (!rangeViewModel.Left.IsAlmostEqual(rangeViewModel.DefaultValue.Left, 1E-06))
		{
			base.Model.Pars.Add(minPar, rangeViewModel.Left);
		}
		if (!rangeViewModel.Right.IsAlmostEqual(rangeViewModel.DefaultValue.Right, 1E-06))
		{
			base.Model.Pars.Add(maxPar, rangeViewModel.Right);
		}
	}

	/// <summary>
	/// Stores an enabled option as its key with value 1.0 in base.Model.Pars. A disabled option
	/// adds nothing, which SetModel reads back as false.
	/// </summary>
	private void GetModelValue(bool isParSet, ActionParameters par)
	{
		if (isParSet)
		{
			base.Model.Pars.Add(par, 1.0);
		}
	}

	/// <summary>
	/// Builds a RangeViewModel from optional left and right Pars entries, filling each missing
	/// bound from defaultRange. The default is zero to infinity when none is given. It also wires
	/// the range's changes to UpdateIsDefault.
	/// </summary>
	private RangeViewModel CreateRange(ActionInFilter actionInFilter, ActionParameters minPar, ActionParameters maxPar, Range defaultRange = null)
	{
		if (defaultRange == null)
		{
			defaultRange = Range.ZeroToInfInstance;
		}
		// Each bound falls back on its own, so a model holding only a left key gets that left
		// value paired with the default right bound.
		if (!actionInFilter.Pars.TryGetValue(minPar, out var value))
		{
			value = defaultRange.Left;
		}
		if (!actionInFilter.Pars.TryGetValue(maxPar, out var value2))
		{
			value2 = defaultRange.Right;
		}
		// The default is kept on the view model so SetupRange can later leave out bounds that were
		// not changed.
		RangeViewModel rangeViewModel = new RangeViewModel(new Range(value, value2), defaultRange);
		rangeViewModel.PropertyChanged += delegate
		{
			UpdateIsDefault();
		};
		return rangeViewModel;
	}

	/// <summary>
	/// Rebuilds the model through GetModel and asks it whether it is default. IsDefault is assigned
	/// only when the answer changes, so its PropertyChanged fires only on a flip. This runs after
	/// every range, positions or stat-range edit, so each edit costs a full GetModel pass.
	/// </summary>
	public void UpdateIsDefault()
	{
		if (_isLoading)
		{
			return;
		}
		bool isDefault = GetModel().IsDefault();
		if (isDefault != IsDefault)
		{
			IsDefault = isDefault;
		}
	}
}
