/*
 * Loads a DisplayOptions model into child view models (ranges, positions, filter lists, the
 * opportunities filter and the rooms dialog) plus plain flags, and writes the edited state back.
 * SetModel builds every child from the model, clamps the players-left range and picks a unit for
 * each stack range, then subscribes to the children so that any change inside them raises Changed,
 * and finally raises ModelUpdated. GetModel copies the state into the passed model. For the five
 * stack ranges stored as a BB/M pair, it leaves at most one side bounded, and it stores the room
 * selection as the shorter of an include list or an exclude list. Some setters keep derived flags
 * (all streets selected, position doesn't matter) in step with the flags they depend on, and
 * AllRoomsList is a static cache shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.RoomsDialog;
using ZenreVex.Common.UndoRedo;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Properties;


namespace ZenreVex.PopupHudEditor
{
	public class DisplayOptionsViewModel : ViewModelBase<DisplayOptions>
	{
		#region Events

		/// <summary>
		/// Raised at the end of SetModel, after IsSettingModel has been cleared, so handlers see a
		/// fully rebuilt set of child view models.
		/// </summary>
		public event Action ModelUpdated;
		/// <summary>
		/// Raised by changes inside the subscribed child view models and by either filter list's
		/// collection. Setting the plain bool properties of this class raises only PropertyChanged,
		/// never Changed.
		/// </summary>
		public event Action Changed;

		#endregion

		#region Public fields

		/// <summary>
		/// Set to true at the start of SetModel and back to false just before ModelUpdated is
		/// raised, so it is true only while the children are being rebuilt.
		/// </summary>
		public bool IsSettingModel;

		/// <summary>
		/// Backing store for AllRoomsList. It is static, so the list is shared by all instances,
		/// and once filled it is not reread from RoomsHelper.
		/// </summary>
		public static List<Rooms> _allRoomsList;

		#endregion

		#region Static Properties

		/// <summary>
		/// Copies RoomsHelper.AllRooms into a list on first access and returns that same list on
		/// every later access. SetModel uses it as the rooms selection when the model restricts no
		/// rooms.
		/// </summary>
		public static List<Rooms> AllRoomsList => _allRoomsList ?? (_allRoomsList = RoomsHelper.AllRooms.ToList());

		#endregion

		public DisplayOptionsViewModel(DisplayOptions model) : base(model)
		{
		}

		#region Overrides of ViewModelBase<DisplayOptions>

		/// <summary>
		/// Rebuilds all child view models from the model. Each stack range that the model stores as
		/// a BB/M pair is shown in a single unit, and the unit is chosen by which side is bounded.
		/// </summary>
		public override void SetModel(DisplayOptions model)
		{
			IsSettingModel = true;
			PlayersInHandRange = new RangeViewModel(model.InitialPlayersRange, DisplayOptions.Default.InitialPlayersRange) { IsRightInfinityPossible = false };

			BigBlindRange = new RangeViewModel(model.BBRange, Range.ZeroToInfInstance);
			AnteRange = new RangeViewModel(model.Ante, Range.ZeroToInfInstance);
			// Unit rule: if the M range is the unbounded ZeroToInf, the BB range is shown and the
			// BB flag is set; otherwise the M range is shown. Example: M = ZeroToInf and BB =
			// 10..25 shows 10..25 in BB, while M = 5..8 shows 5..8 in M whatever BB holds. When
			// both are unbounded, BB is picked with an unbounded range. The next four blocks
			// follow the same rule.
			if (model.InitialStacksizeInMRange.Equals(Range.ZeroToInf))
			{
				StacksizeRange = new RangeViewModel(model.InitialStacksizeInBBRange, Range.ZeroToInfInstance);
				IsStacksizeInBB = true;
			}
			else
			{
				StacksizeRange = new RangeViewModel(model.InitialStacksizeInMRange, Range.ZeroToInfInstance);
				IsStacksizeInM = true;
			}

			if (model.EffInitialStacksizeInMRange.Equals(Range.ZeroToInf))
			{
				EffStacksizeRange = new RangeViewModel(model.EffInitialStacksizeInBBRange, Range.ZeroToInfInstance);
				IsInitialEffStacksizeInBB = true;
			}
			else
			{
				EffStacksizeRange = new RangeViewModel(model.EffInitialStacksizeInMRange, Range.ZeroToInfInstance);
				IsInitialEffStacksizeInM = true;
			}

			if (model.EffInitialStackVsHeroInM.Equals(Range.ZeroToInf))
			{
				EffStackVsHeroRange = new RangeViewModel(model.EffInitialStackVsHeroInBB, Range.ZeroToInfInstance);
				IsEffStackVsHeroInBB = true;
			}
			else
			{
				EffStackVsHeroRange = new RangeViewModel(model.EffInitialStackVsHeroInM, Range.ZeroToInfInstance);
				IsEffStackVsHeroInM = true;
			}

			if (model.HerosInitialStacksizeInMRange.Equals(Range.ZeroToInf))
			{
				HerosStacksizeRange = new RangeViewModel(model.HerosInitialStacksizeInBBRange, Range.ZeroToInfInstance);
				IsHerosStacksizeInBB = true;
			}
			else
			{
				HerosStacksizeRange = new RangeViewModel(model.HerosInitialStacksizeInMRange, Range.ZeroToInfInstance);
				IsHerosStacksizeInM = true;
			}

			if (model.EffInitialStackAmongNextPlayersInM.Equals(Range.ZeroToInf))
			{
				EffStackAmongNextPlayersRange = new RangeViewModel(model.EffInitialStackAmongNextPlayersInBB, Range.ZeroToInfInstance);
				IsEffStackAmongNextPlayersInBB = true;
			}
			else
			{
				EffStackAmongNextPlayersRange = new RangeViewModel(model.EffInitialStackAmongNextPlayersInM, Range.ZeroToInfInstance);
				IsEffStackAmongNextPlayersInM = true;
			}

			// This range is stored once in the model with an explicit unit flag, unlike the pairs
			// above. The M flag is set to the negation of the BB flag, so exactly one of the two
			// is on after loading.
			EffStackOnFirstActionRange = new RangeViewModel(model.EffStackOnFirstActionRange, Range.ZeroToInf);
			IsEffStackOnFirstActionInBB = model.IsEffStackOnFirstActionInBB;
			IsEffStackOnFirstActionInM = !IsEffStackOnFirstActionInBB;

			// Same scheme as the first-action range: one stored range and a model flag, with the M
			// flag set to the opposite of the BB flag.
			EffStackOnFirstActionAmongVpipedRange = new RangeViewModel(model.EffStackOnFirstActionAmongVpipedRange, Range.ZeroToInf);
			IsEffStackOnFirstActionAmongVpipedInBB = model.IsEffStackOnFirstActionAmongVpipedInBB;
			IsEffStackOnFirstActionAmongVpipedInM = !model.IsEffStackOnFirstActionAmongVpipedInBB;

			HandsRange = new RangeViewModel(model.HandsRange, Range.ZeroToInfInstance);
			IsZoom = model.IsZoom;
			IsNotPacific = model.IsNotPacific;
			ChipsumRange = new RangeViewModel(model.Chipsum, Range.ZeroToInfInstance);
			PlayersPositions = new PositionsDialogViewModel(model.Position);
			HerosPositions = new PositionsDialogViewModel(model.HerosPosition);
			IsReg = model.IsReg;
			IsFish = model.IsFish;
			// Each ShowOn setter recomputes IsAllStreetsSelected, so once the fourth street is
			// assigned that flag is true only if all four are on.
			ShowOnPreflop = model.ShowOnPreflop;
			ShowOnFlop = model.ShowOnFlop;
			ShowOnTurn = model.ShowOnTurn;
			ShowOnRiver = model.ShowOnRiver;
			// The model's in-position preflop flag feeds IsActsOnPreflopAfterHero and its
			// out-of-position flag feeds IsActsOnPreflopBeforeHero, and GetModel writes them back
			// in the same pairing. Each of these four setters also recomputes the matching
			// "doesn't matter" flag.
			IsActsOnPreflopAfterHero = model.IsInPositionToHeroPreflop;
			IsActsOnPreflopBeforeHero = model.IsOutOfPositionToHeroPreflop;
			IsInPositionToHeroOnPostflop = model.IsInPositionToHero;
			IsOutOfPositionToHeroOnPostflop = model.IsOutOfPositionToHero;

			PlayersLeftInHandRange = new RangeViewModel(model.PlayersLeftRange, DisplayOptions.Default.PlayersLeftRange)
			{
				IsRightInfinityPossible = false
			};
			// Clamps the stored range to 2..10; for example, a saved 0..12 becomes 2..10. This
			// runs before the PropertyChanged subscriptions below, so the clamp raises no Changed,
			// and GetModel saves the clamped values.
			if (PlayersLeftInHandRange.Left < 2)
			{
				PlayersLeftInHandRange.Left = 2;
			}
			if (PlayersLeftInHandRange.Right > 10)
			{
				PlayersLeftInHandRange.Right = 10;
			}

			HideIfPlayerFolded = model.HideWhenPlayerFolded;
			// The model stores filters as entity ids, which are resolved to Filter objects here;
			// GetModel turns the lists back into ids.
			IncludingFilters = new FiltersListViewModel(model.FiltersToHit.GetEntities<Filter>().ToList());
			ExcludingFilters = new FiltersListViewModel(model.ExcludingFilters.GetEntities<Filter>().ToList());
			IsExcludingFiltersOr = model.IsExcludingFiltersOR;
			IsIncludingFiltersOr = model.IsIncludingFiltersOR;
			IsPlayerDid3bet = model.IsPlayerDid3bet;
			IsPlayerDidCall3bet = model.IsPlayerDidCall3bet;
			IsPlayerDidCallOpenRaise = model.IsPlayerDidCallOpenRaise;
			IsPlayerDidOpenRaise = model.IsPlayerDidOpenRaise;
			IsHuOnFlop = model.IsHuOnFlop;

			// The handlers are attached only after every child exists and the clamp is done, so
			// building the children never raises Changed.
			PlayersInHandRange.PropertyChanged += ViewModel_PropertyChanged;
			BigBlindRange.PropertyChanged += ViewModel_PropertyChanged;
			AnteRange.PropertyChanged += ViewModel_PropertyChanged;
			ChipsumRange.PropertyChanged += ViewModel_PropertyChanged;
			PlayersPositions.PropertyChanged += ViewModel_PropertyChanged;
			HerosPositions.PropertyChanged += ViewModel_PropertyChanged;
			HandsRange.PropertyChanged += ViewModel_PropertyChanged;
			PlayersLeftInHandRange.PropertyChanged += ViewModel_PropertyChanged;

			StacksizeRange.PropertyChanged += ViewModel_PropertyChanged;
			HerosStacksizeRange.PropertyChanged += ViewModel_PropertyChanged;
			EffStackVsHeroRange.PropertyChanged += ViewModel_PropertyChanged;
			EffStacksizeRange.PropertyChanged += ViewModel_PropertyChanged;

			EffStackOnFirstActionAmongVpipedRange.PropertyChanged += ViewModel_PropertyChanged;
			EffStackOnFirstActionRange.PropertyChanged += ViewModel_PropertyChanged;
			EffStackAmongNextPlayersRange.PropertyChanged += ViewModel_PropertyChanged;

			// Each filter list gets its own collection handler, and both handlers only raise
			// Changed.
			IncludingFilters.Items.CollectionChanged += Items_CollectionChanged;
			ExcludingFilters.Items.CollectionChanged += Items_CollectionChanged1;
			IsIgnored = model.IsIgnored;

			// The opportunities range and dialog are built and subscribed one at a time, so
			// building them raises no Changed either.
			OpportunitiesRange = new RangeViewModel(model.Opportunities, Range.ZeroToInf);
			OpportunitiesRange.PropertyChanged += ViewModel_PropertyChanged;

			// A filter is preselected only when three things hold: the stored id is nonzero, it
			// was marked as set manually, and it still names a valid Filter. Otherwise the dialog
			// starts with no filter. GetModel sets the manual flag from whether the chosen id is
			// nonzero, which keeps this check consistent on reload.
			OpportunitiesFilterDialog = new SelectableMultiEntityViewModel<Filter>(model.OpportuniesFilterId != 0 && model.IsOpportunityFilterIdSetManually && model.OpportuniesFilterId.IsValidEntityId<Filter>() ? model.OpportuniesFilterId.GetEntityOrThrow<Filter>() : null, true, null);
			OpportunitiesFilterDialog.PropertyChanged += ViewModel_PropertyChanged;

			// Initial room selection: if the exclusion list is non-empty, it is the included rooms
			// (or all rooms when IncludingRooms is null) minus the excluded ones; otherwise it is
			// IncludingRooms, or the cached AllRoomsList when that is null. Example:
			// IncludingRooms null and ExcludingRooms [A] selects every room except A.
			RoomsDialog = new RoomsDialogViewModel(model.ExcludingRooms != null && model.ExcludingRooms.Count > 0 ? (model.IncludingRooms ?? RoomsHelper.AllRooms).Except(model.ExcludingRooms).ToList() : model.IncludingRooms ?? AllRoomsList, true, null);
			// The handler is attached to each room entry rather than to the dialog, so toggling
			// any single room raises Changed.
			RoomsDialog.Rooms.ForEach(x => x.PropertyChanged += ViewModel_PropertyChanged);
			PlayerPostedStraddle = model.PlayerPostedStraddle;
			HeroPostedStraddle = model.HeroPostedStraddle;
			HandHasStraddle = model.HandHasStraddle;
			PlayerNotPostedStraddle = model.PlayerNotPostedStraddle;
			HeroNotPostedStraddle = model.HeroNotPostedStraddle;
			HandHasNotStraddle = model.HandHasNotStraddle;

			// A null game clears both IsOmaha and IsHoldem, so neither box is on.
			IsOmaha = model.PokerGame == PokerGames.Omaha;
			IsHoldem = model.PokerGame == PokerGames.TexasHoldem;

			IsSettingModel = false;
			// The base constructor calls SetModel before anyone can subscribe.
			ModelUpdated?.Invoke();
		}

		/// <summary>
		/// Writes the current state into the passed model and returns that same instance. Model
		/// members not assigned here keep their values, and the two room lists are rewritten only
		/// when the rooms selection was changed.
		/// </summary>
		public override DisplayOptions GetModel(DisplayOptions model)
		{
			model.IsPlayerDidOpenRaise = IsPlayerDidOpenRaise;
			model.IsZoom = IsZoom;
			model.PlayersLeftRange = PlayersLeftInHandRange.GetModel();
			model.ShowOnFlop = ShowOnFlop;
			model.ShowOnPreflop = ShowOnPreflop;
			model.ShowOnTurn = ShowOnTurn;
			model.ShowOnRiver = ShowOnRiver;
			model.IsIgnored = IsIgnored;
			// Both sides of the pair are reset to ZeroToInf, and only a bounded range is written
			// back, into the chosen unit. That leaves at most one side bounded, which is what
			// SetModel reads to recover the unit. An unbounded range leaves both sides at
			// ZeroToInf, which SetModel reloads as BB. When IsStacksizeInBB is false, the M side
			// is used.
			model.InitialStacksizeInBBRange = Range.ZeroToInf;
			model.InitialStacksizeInMRange = Range.ZeroToInf;
			if (StacksizeRange.GetModel().Equals(Range.ZeroToInf) == false)
			{
				if (IsStacksizeInBB)
					model.InitialStacksizeInBBRange = StacksizeRange.GetModel();
				else
					model.InitialStacksizeInMRange = StacksizeRange.GetModel();
			}

			// Same reset-then-write rule for the hero's stack range, so at most one of its two
			// sides is bounded.
			model.HerosInitialStacksizeInBBRange = Range.ZeroToInf;
			model.HerosInitialStacksizeInMRange = Range.ZeroToInf;

			if (HerosStacksizeRange.GetModel().Equals(Range.ZeroToInf) == false)
			{
				if (IsHerosStacksizeInBB)
					model.HerosInitialStacksizeInBBRange = HerosStacksizeRange.GetModel();
				else
					model.HerosInitialStacksizeInMRange = HerosStacksizeRange.GetModel();
			}

			model.HandsRange = HandsRange.GetModel();
			model.IsInPositionToHero = IsInPositionToHeroOnPostflop;
			model.IsOutOfPositionToHero = IsOutOfPositionToHeroOnPostflop;
			model.IsInPositionToHeroPreflop = IsActsOnPreflopAfterHero;
			model.IsOutOfPositionToHeroPreflop = IsActsOnPreflopBeforeHero;
			model.IsFish = IsFish;
			model.IsReg = IsReg;
			model.IsHuOnFlop = IsHuOnFlop;
			model.IsNotPacific = IsNotPacific;
			model.IsPlayerDid3bet = IsPlayerDid3bet;
			model.HandHasStraddle = HandHasStraddle;
			model.PlayerNotPostedStraddle = PlayerNotPostedStraddle;
			model.HeroNotPostedStraddle = HeroNotPostedStraddle;
			model.HandHasNotStraddle = HandHasNotStraddle;
			model.IsPlayerDidCall3bet = IsPlayerDidCall3bet;
			model.IsPlayerDidCallOpenRaise = IsPlayerDidCallOpenRaise;

			model.InitialPlayersRange = PlayersInHandRange.GetModel();
			model.BBRange = BigBlindRange.GetModel();
			model.Ante = AnteRange.GetModel();
			model.Chipsum = ChipsumRange.GetModel();
			model.HideWhenPlayerFolded = HideIfPlayerFolded;
			model.Position = PlayersPositions.GetModel();
			model.HerosPosition = HerosPositions.GetModel();
			model.ExcludingFilters = ExcludingFilters.GetModel().Select(x => x.Id).ToList();
			model.FiltersToHit = IncludingFilters.GetModel().Select(x => x.Id).ToList();
			model.IsExcludingFiltersOR = IsExcludingFiltersOr;
			model.IsIncludingFiltersOR = IsIncludingFiltersOr;

			// A nonzero id marks the filter as chosen manually, which is one of the conditions
			// SetModel checks before preselecting it.
			model.OpportuniesFilterId = OpportunitiesFilterDialog.GetId();
			model.IsOpportunityFilterIdSetManually = model.OpportuniesFilterId != 0;

			// If the rooms selection was never changed, IncludingRooms and ExcludingRooms are left
			// exactly as they were loaded.
			if (RoomsDialog.WasSelectionChanged)
			{
				var rooms = RoomsDialog.GetModel();
				// Selecting every room, or none at all, clears both lists, so the model stores no
				// room restriction.
				if (rooms.Count == RoomsHelper.RoomsCount || rooms.Count == 0)
				{
					model.IncludingRooms = null;
					model.ExcludingRooms = null;
				}
				else if (rooms.Count < RoomsHelper.RoomsCount / 2)
				{
					// Fewer than half of the rooms selected: the selection itself is stored as
					// IncludingRooms. RoomsCount / 2 is integer division, so with 10 rooms, 3
					// selected gives an inclusion list of 3.
					model.ExcludingRooms = null;
					model.IncludingRooms = rooms.ToList();
				}
				else
				{
					// Otherwise the complement is stored as ExcludingRooms. With 10 rooms,
					// selecting 7 gives an exclusion list of 3, and selecting 5 (not less than 5)
					// gives an exclusion list of 5.
					model.IncludingRooms = null;
					model.ExcludingRooms = RoomsHelper.AllRooms.Except(rooms).ToList();
				}
			}

			model.PlayerPostedStraddle = PlayerPostedStraddle;
			model.HeroPostedStraddle = HeroPostedStraddle;

			model.EffStackOnFirstActionAmongVpipedRange = EffStackOnFirstActionAmongVpipedRange.GetModel();
			model.IsEffStackOnFirstActionAmongVpipedInBB = IsEffStackOnFirstActionAmongVpipedInBB;

			model.Opportunities = OpportunitiesRange.GetModel();

			// Same reset-then-write rule for the effective stack against the hero.
			model.EffInitialStackVsHeroInBB = Range.ZeroToInf;
			model.EffInitialStackVsHeroInM = Range.ZeroToInf;
			if (EffStackVsHeroRange.GetModel().Equals(Range.ZeroToInf) == false)
			{
				if (IsEffStackVsHeroInBB)
					model.EffInitialStackVsHeroInBB = EffStackVsHeroRange.GetModel();
				else
					model.EffInitialStackVsHeroInM = EffStackVsHeroRange.GetModel();
			}

			// Same reset-then-write rule for the effective initial stack.
			model.EffInitialStacksizeInBBRange = Range.ZeroToInf;
			model.EffInitialStacksizeInMRange = Range.ZeroToInf;
			if (EffStacksizeRange.GetModel().Equals(Range.ZeroToInf) == false)
			{
				if (IsInitialEffStacksizeInBB)
					model.EffInitialStacksizeInBBRange = EffStacksizeRange.GetModel();
				else
					model.EffInitialStacksizeInMRange = EffStacksizeRange.GetModel();
			}

			// Same reset-then-write rule for the effective stack among the next players.
			model.EffInitialStackAmongNextPlayersInBB = Range.ZeroToInf;
			model.EffInitialStackAmongNextPlayersInM = Range.ZeroToInf;
			if (EffStackAmongNextPlayersRange.GetModel().Equals(Range.ZeroToInf) == false)
			{
				if (IsEffStackAmongNextPlayersInBB)
					model.EffInitialStackAmongNextPlayersInBB = EffStackAmongNextPlayersRange.GetModel();
				else
					model.EffInitialStackAmongNextPlayersInM = EffStackAmongNextPlayersRange.GetModel();
			}

			// This range is written as it stands, even when unbounded, and its unit travels in the
			// separate flag rather than in which side is bounded.
			model.EffStackOnFirstActionRange = EffStackOnFirstActionRange.GetModel();
			model.IsEffStackOnFirstActionInBB = IsEffStackOnFirstActionInBB;

			// If both game flags are on, Omaha wins; if neither is on, the game is stored as null.
			model.PokerGame = IsOmaha ? PokerGames.Omaha : IsHoldem ? PokerGames.TexasHoldem : (PokerGames?)null;

			return model;
		}

		#endregion

		#region Public properties

		public RangeViewModel PlayersInHandRange
		{
			get { return _playersInHandRange; }
			set
			{
				_playersInHandRange = value;
				RaisePropertyChanged("PlayersInHandRange");
			}
		}

		public RangeViewModel BigBlindRange
		{
			get { return _bigBlindRange; }
			set
			{
				_bigBlindRange = value;
				RaisePropertyChanged("BigBlindRange");
			}
		}

		public RangeViewModel AnteRange
		{
			get { return _anteRange; }
			set
			{
				_anteRange = value;
				RaisePropertyChanged("AnteRange");
			}
		}

		public RangeViewModel StacksizeRange
		{
			get { return _stacksizeRange; }
			set
			{
				_stacksizeRange = value;
				RaisePropertyChanged("StacksizeRange");
			}
		}

		/// <summary>
		/// Paired with IsStacksizeInBB. GetModel reads only the BB flag, so the M side is used
		/// whenever BB is false.
		/// </summary>
		public bool IsStacksizeInM
		{
			get { return _isStackizeInM; }
			set
			{
				_isStackizeInM = value;
				RaisePropertyChanged("IsStacksizeInM");
			}
		}

		public bool IsStacksizeInBB
		{
			get { return _isStackizeInBb; }
			set
			{
				_isStackizeInBb = value;
				RaisePropertyChanged("IsStacksizeInBB");
			}
		}

		public RangeViewModel EffStacksizeRange
		{
			get { return _effStacksizeRange; }
			set
			{
				_effStacksizeRange = value;
				RaisePropertyChanged("EffStacksizeRange");
			}
		}

		/// <summary>
		/// Paired with IsInitialEffStacksizeInBB; GetModel reads only the BB flag.
		/// </summary>
		public bool IsInitialEffStacksizeInM
		{
			get { return _isEffStacksizeInM; }
			set
			{
				_isEffStacksizeInM = value;
				RaisePropertyChanged("IsInitialEffStacksizeInM");
			}
		}

		public bool IsInitialEffStacksizeInBB
		{
			get { return _isEffStacksizeInBb; }
			set
			{
				_isEffStacksizeInBb = value;
				RaisePropertyChanged(nameof(IsInitialEffStacksizeInBB));
			}
		}

		public RangeViewModel HerosStacksizeRange
		{
			get { return _herosStacksizeRange; }
			set
			{
				_herosStacksizeRange = value;
				RaisePropertyChanged("HerosStacksizeRange");
			}
		}

		public bool IsHerosStacksizeInBB
		{
			get { return _isHerosStackizeInBb; }
			set
			{
				_isHerosStackizeInBb = value;
				RaisePropertyChanged("IsHerosStacksizeInBB");
			}
		}

		/// <summary>
		/// Paired with IsHerosStacksizeInBB; GetModel reads only the BB flag.
		/// </summary>
		public bool IsHerosStacksizeInM
		{
			get { return _isHerosStackizeInM; }
			set
			{
				_isHerosStackizeInM = value;
				RaisePropertyChanged("IsHerosStacksizeInM");
			}
		}

		public RangeViewModel EffStackVsHeroRange
		{
			get { return _effStackVsHeroRange; }
			set
			{
				_effStackVsHeroRange = value;
				RaisePropertyChanged("EffStackVsHeroRange");
			}
		}

		public RangeViewModel EffStackAmongNextPlayersRange
		{
			get { return _effStackAmongNextPlayersRange; }
			set
			{
				_effStackAmongNextPlayersRange = value;
				RaisePropertyChanged(nameof(EffStackAmongNextPlayersRange));
			}
		}

		public bool IsEffStackAmongNextPlayersInBB
		{
			get { return _isEffStackAmongNextPlayersInBB; }
			set
			{
				_isEffStackAmongNextPlayersInBB = value;
				RaisePropertyChanged(nameof(IsEffStackAmongNextPlayersInBB));
			}
		}

		/// <summary>
		/// Paired with IsEffStackAmongNextPlayersInBB; GetModel reads only the BB flag.
		/// </summary>
		public bool IsEffStackAmongNextPlayersInM
		{
			get { return _isEffStackAmongNextPlayersInM; }
			set
			{
				_isEffStackAmongNextPlayersInM = value;
				RaisePropertyChanged(nameof(IsEffStackAmongNextPlayersInM));
			}
		}

		public bool IsEffStackVsHeroInBB
		{
			get { return _isEffStackVsHeroInBB; }
			set
			{
				_isEffStackVsHeroInBB = value;
				RaisePropertyChanged("IsEffStackVsHeroInBB");
			}
		}

		/// <summary>
		/// Paired with IsEffStackVsHeroInBB; GetModel reads only the BB flag.
		/// </summary>
		public bool IsEffStackVsHeroInM
		{
			get { return _isEffStackVsHeroInM; }
			set
			{
				_isEffStackVsHeroInM = value;
				RaisePropertyChanged("IsEffStackVsHeroInM");
			}
		}

		public RangeViewModel HandsRange
		{
			get { return _handsRange; }
			set
			{
				_handsRange = value;
				RaisePropertyChanged("HandsRange");
			}
		}

		public bool ConsiderStacksizeInTheEndOfLastHand
		{
			get { return _considerStacksizeInTheEndOfLastHand; }
			set
			{
				_considerStacksizeInTheEndOfLastHand = value;
				RaisePropertyChanged("ConsiderStacksizeInTheEndOfLastHand");
			}
		}

		public PositionsDialogViewModel PlayersPositions
		{
			get { return _playersPositions; }
			set
			{
				_playersPositions = value;
				RaisePropertyChanged("PlayersPositions");
			}
		}

		public PositionsDialogViewModel HerosPositions
		{
			get { return _herosPositions; }
			set
			{
				_herosPositions = value;
				RaisePropertyChanged("HerosPositions");
			}
		}

		public ListViewModel<Filter, MultiEntityViewModel<Filter>> IncludingFilters
		{
			get { return _includingFilters; }
			set
			{
				_includingFilters = value;
				RaisePropertyChanged("IncludingFilters");
			}
		}

		public ListViewModel<Filter, MultiEntityViewModel<Filter>> ExcludingFilters
		{
			get { return _excludingFilters; }
			set
			{
				_excludingFilters = value;
				RaisePropertyChanged("ExcludingFilters");
			}
		}

		public bool IsIncludingFiltersOr
		{
			get { return _isIncludingFilterOr; }
			set
			{
				_isIncludingFilterOr = value;
				RaisePropertyChanged("IsIncludingFiltersOr");
			}
		}

		public bool IsExcludingFiltersOr
		{
			get { return _isExcludingFilterOr; }
			set
			{
				_isExcludingFilterOr = value;
				RaisePropertyChanged("IsExcludingFiltersOr");
			}
		}

		/// <summary>
		/// Recomputes IsPositionPostlopDoesntMatter before raising its own notification, so
		/// listeners of this property already see the updated derived flag.
		/// </summary>
		public bool IsInPositionToHeroOnPostflop
		{
			get { return _isInPositionToHeroOnPostflop; }
			set
			{
				_isInPositionToHeroOnPostflop = value;
				ChangePostflopActsOnPositions();
				RaisePropertyChanged(nameof(IsInPositionToHeroOnPostflop));
			}
		}

		public bool IsOutOfPositionToHeroOnPostflop
		{
			get { return _isOutOfPositionToHeroOnPostflop; }
			set
			{
				_isOutOfPositionToHeroOnPostflop = value;
				ChangePostflopActsOnPositions();
				RaisePropertyChanged(nameof(IsOutOfPositionToHeroOnPostflop));
			}
		}

		/// <summary>
		/// Derived from the two postflop position flags by ChangePostflopActsOnPositions. GetModel
		/// does not store it.
		/// </summary>
		public bool IsPositionPostlopDoesntMatter
		{
			get { return _isPositionPostlopDoesntMatter; }
			set
			{
				_isPositionPostlopDoesntMatter = value;
				RaisePropertyChanged("IsPositionPostlopDoesntMatter");
			}
		}

		/// <summary>
		/// Backed by _isInPositionToHeroPreflop despite the property name. It is loaded from, and
		/// saved to, the model's IsOutOfPositionToHeroPreflop.
		/// </summary>
		public bool IsActsOnPreflopBeforeHero
		{
			get { return _isInPositionToHeroPreflop; }
			set
			{
				_isInPositionToHeroPreflop = value;
				ChangePreflopActsOnPositions();
				RaisePropertyChanged("IsActsOnPreflopBeforeHero");
			}
		}

		/// <summary>
		/// Backed by _isOutOfPositionToHeroPreflop. It is loaded from, and saved to, the model's
		/// IsInPositionToHeroPreflop.
		/// </summary>
		public bool IsActsOnPreflopAfterHero
		{
			get { return _isOutOfPositionToHeroPreflop; }
			set
			{
				_isOutOfPositionToHeroPreflop = value;
				ChangePreflopActsOnPositions();
				RaisePropertyChanged("IsActsOnPreflopAfterHero");
			}
		}

		/// <summary>
		/// Derived from the two preflop flags by ChangePreflopActsOnPositions. GetModel does not
		/// store it.
		/// </summary>
		public bool IsActsOnPreflopDoesntMatter
		{
			get { return _dontConsiderIfHeroIsInPositionToHeroOnPreflop; }
			set
			{
				_dontConsiderIfHeroIsInPositionToHeroOnPreflop = value;
				RaisePropertyChanged("IsActsOnPreflopDoesntMatter");
			}
		}

		public bool IsReg
		{
			get { return _isReg; }
			set
			{
				_isReg = value;
				RaisePropertyChanged("IsReg");
			}
		}

		public bool IsFish
		{
			get { return _isFish; }
			set
			{
				_isFish = value;
				RaisePropertyChanged("IsFish");
			}
		}

		public bool IsZoom
		{
			get { return _isZoom; }
			set
			{
				_isZoom = value;
				RaisePropertyChanged("IsZoom");
			}
		}

		public bool IsNotPacific
		{
			get { return _isNotPacific; }
			set
			{
				_isNotPacific = value;
				RaisePropertyChanged("IsNotPacific");
			}
		}

		public RangeViewModel ChipsumRange
		{
			get { return _chipsumRange; }
			set
			{
				_chipsumRange = value;
				RaisePropertyChanged("ChipsumRange");
			}
		}

		/// <summary>
		/// Raises its own notification first and only then recomputes IsAllStreetsSelected.
		/// </summary>
		public bool ShowOnPreflop
		{
			get { return _showOnPreflop; }
			set
			{
				_showOnPreflop = value;
				RaisePropertyChanged("ShowOnPreflop");
				ChangeActsOnStreet();
			}
		}

		public bool ShowOnFlop
		{
			get { return _showOnFlop; }
			set
			{
				_showOnFlop = value;
				RaisePropertyChanged("ShowOnFlop");
				ChangeActsOnStreet();
			}
		}

		public bool ShowOnTurn
		{
			get { return _showOnTurn; }
			set
			{
				_showOnTurn = value;
				RaisePropertyChanged("ShowOnTurn");
				ChangeActsOnStreet();
			}
		}

		public bool ShowOnRiver
		{
			get { return _showOnRiver; }
			set
			{
				_showOnRiver = value;
				RaisePropertyChanged("ShowOnRiver");
				ChangeActsOnStreet();
			}
		}

		/// <summary>
		/// Holds the range that SetModel clamps to 2..10; assigning a new instance here does not
		/// clamp it and does not attach the Changed handler.
		/// </summary>
		public RangeViewModel PlayersLeftInHandRange
		{
			get { return _playersLeftInHandRange; }
			set
			{
				_playersLeftInHandRange = value;
				RaisePropertyChanged("PlayersLeftInHandRange");
			}
		}

		public bool HideIfPlayerFolded
		{
			get { return _hideIfPlayerFolded; }
			set
			{
				_hideIfPlayerFolded = value;
				RaisePropertyChanged("HideIfPlayerFolded");
			}
		}

		public RangeViewModel EffStackOnFirstActionRange
		{
			get { return _effStackOnFirstActionRange; }
			set
			{
				_effStackOnFirstActionRange = value;
				RaisePropertyChanged("EffStackOnFirstActionRange");
			}
		}

		public bool IsEffStackOnFirstActionInBB
		{
			get { return _isEffStackOnFirstActionInBB; }
			set
			{
				_isEffStackOnFirstActionInBB = value;
				RaisePropertyChanged("IsEffStackOnFirstActionInBB");
			}
		}

		public bool IsEffStackOnFirstActionInM
		{
			get { return _isEffStackInMOnFirstAction; }
			set
			{
				_isEffStackInMOnFirstAction = value;
				RaisePropertyChanged("IsEffStackOnFirstActionInM");
			}
		}

		public RangeViewModel EffStackOnFirstActionAmongVpipedRange
		{
			get { return _effStackOnFirstActionAmongVpipedRange; }
			set
			{
				_effStackOnFirstActionAmongVpipedRange = value;
				RaisePropertyChanged("EffStackOnFirstActionAmongVpipedRange");
			}
		}

		public bool IsEffStackOnFirstActionAmongVpipedInBB
		{
			get => _isEffStackOnFirstActionAmongVpipedInBB;
			set
			{
				_isEffStackOnFirstActionAmongVpipedInBB = value;
				RaisePropertyChanged(nameof(IsEffStackOnFirstActionAmongVpipedInBB));
			}
		}

		public bool IsEffStackOnFirstActionAmongVpipedInM
		{
			get => _isEffStackOnFirstActionAmongVpipedInM;
			set
			{
				_isEffStackOnFirstActionAmongVpipedInM = value;
				RaisePropertyChanged(nameof(IsEffStackOnFirstActionAmongVpipedInM));
			}
		}

		public bool IsPlayerDidOpenRaise
		{
			get { return _isPlayerDidOpenRaise; }
			set
			{
				_isPlayerDidOpenRaise = value;
				RaisePropertyChanged("IsPlayerDidOpenRaise");
			}
		}

		public bool IsPlayerDid3bet
		{
			get { return _isPlayerDid3bet; }
			set
			{
				_isPlayerDid3bet = value;
				RaisePropertyChanged("IsPlayerDid3bet");
			}
		}

		public bool IsPlayerDidCall3bet
		{
			get { return _isPlayerDidCall3bet; }
			set
			{
				_isPlayerDidCall3bet = value;
				RaisePropertyChanged("IsPlayerDidCall3bet");
			}
		}

		public bool IsPlayerDidCallOpenRaise
		{
			get { return _isPlayerDidCallOpenRaise; }
			set
			{
				_isPlayerDidCallOpenRaise = value;
				RaisePropertyChanged("IsPlayerDidCallOpenRaise");
			}
		}

		public bool IsHuOnFlop
		{
			get { return _isHuOnFlop; }
			set
			{
				_isHuOnFlop = value;
				RaisePropertyChanged("IsHuOnFlop");
			}
		}

		/// <summary>
		/// Kept equal to the AND of the four ShowOn flags by ChangeActsOnStreet, and never written
		/// to the model.
		/// </summary>
		public bool IsAllStreetsSelected
		{
			get { return _allStreetsSelected; }
			set
			{
				_allStreetsSelected = value;
				RaisePropertyChanged("IsAllStreetsSelected");
			}
		}

		public bool IsIgnored
		{
			get { return _isIgnored; }
			set
			{
				_isIgnored = value;
				RaisePropertyChanged(nameof(IsIgnored));
			}
		}

		public RangeViewModel OpportunitiesRange
		{
			get => _opportunities;
			set
			{
				_opportunities = value;
				RaisePropertyChanged(nameof(OpportunitiesRange));
			}
		}

		public SelectableMultiEntityViewModel<Filter> OpportunitiesFilterDialog
		{
			get => _opportunitiesFilterDialog;
			set
			{
				_opportunitiesFilterDialog = value;
				RaisePropertyChanged(nameof(OpportunitiesFilterDialog));
			}
		}

		/// <summary>
		/// Besides the selection, GetModel relies on the dialog's WasSelectionChanged to decide
		/// whether the model's room lists are touched at all.
		/// </summary>
		public RoomsDialogViewModel RoomsDialog
		{
			get { return _roomsDialog; }
			set
			{
				_roomsDialog = value;
				RaisePropertyChanged(nameof(RoomsDialog));
			}
		}

		public bool PlayerPostedStraddle
		{
			get { return _playerPostedStraddle; }
			set
			{
				_playerPostedStraddle = value;
				RaisePropertyChanged();
			}
		}

		public bool HeroPostedStraddle
		{
			get { return _heroPostedStraddle; }
			set
			{
				_heroPostedStraddle = value;
				RaisePropertyChanged();
			}
		}

		public bool HandHasStraddle
		{
			get { return _handHasStraddle; }
			set
			{
				_handHasStraddle = value;
				RaisePropertyChanged();
			}
		}

		public bool PlayerNotPostedStraddle
		{
			get { return _playerNotPostedStraddle; }
			set
			{
				_playerNotPostedStraddle = value;
				RaisePropertyChanged();
			}
		}

		public bool HeroNotPostedStraddle
		{
			get { return _heroNotPostedStraddle; }
			set
			{
				_heroNotPostedStraddle = value;
				RaisePropertyChanged();
			}
		}

		public bool HandHasNotStraddle
		{
			get { return _handHasNotStraddle; }
			set
			{
				_handHasNotStraddle = value;
				RaisePropertyChanged();
			}
		}

		public bool IsOmaha
		{
			get { return _isOmaha; }
			set
			{
				_isOmaha = value;
				RaisePropertyChanged();
			}
		}

		public bool IsHoldem
		{
			get { return _isHoldem; }
			set
			{
				_isHoldem = value;
				RaisePropertyChanged();
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// IsAllStreetsSelected becomes the AND of the four street flags. Example: preflop, flop
		/// and turn on with river off gives false; turning river on gives true. The value is
		/// assigned only when it differs, which avoids a redundant notification.
		/// </summary>
		private void ChangeActsOnStreet()
		{
			bool destinationValue = ShowOnPreflop && ShowOnTurn && ShowOnFlop && ShowOnRiver;

			if (IsAllStreetsSelected != destinationValue)
				IsAllStreetsSelected = destinationValue;
		}

		/// <summary>
		/// Any change inside a child range, position, filter or rooms view model is reported as one
		/// Changed event.
		/// </summary>
		private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Changed?.Invoke();
		}

		/// <summary>
		/// The flag is toggled only when it differs from !IsActsOnPreflopAfterHero, so the toggle
		/// amounts to setting it to that value, and this happens only while
		/// IsActsOnPreflopBeforeHero is off. Example: with both flags off, DoesntMatter becomes
		/// true; turning AfterHero on then makes it false; while BeforeHero is on, it is left
		/// unchanged.
		/// </summary>
		private void ChangePreflopActsOnPositions()
		{
			bool destinationValue = !IsActsOnPreflopAfterHero;
			if (IsActsOnPreflopDoesntMatter != destinationValue && !IsActsOnPreflopBeforeHero)
				IsActsOnPreflopDoesntMatter = !IsActsOnPreflopDoesntMatter;
		}

		/// <summary>
		/// Postflop version of the same rule. While IsOutOfPositionToHeroOnPostflop is off,
		/// IsPositionPostlopDoesntMatter ends up equal to !IsInPositionToHeroOnPostflop; while it
		/// is on, the flag is left as it is.
		/// </summary>
		private void ChangePostflopActsOnPositions()
		{
			bool destinationValue = !IsInPositionToHeroOnPostflop;
			if (IsPositionPostlopDoesntMatter != destinationValue && !IsOutOfPositionToHeroOnPostflop)
				IsPositionPostlopDoesntMatter = !IsPositionPostlopDoesntMatter;
		}

		/// <summary>
		/// Collection handler for IncludingFilters.Items: adding, removing or replacing a filter
		/// raises Changed.
		/// </summary>
		private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			Changed?.Invoke();
		}

		/// <summary>
		/// Collection handler for ExcludingFilters.Items, with the same effect as the
		/// including-list handler.
		/// </summary>
		private void Items_CollectionChanged1(object sender, NotifyCollectionChangedEventArgs e)
		{
			Changed?.Invoke();
		}

		#endregion

		#region Fields

		private RangeViewModel _playersInHandRange;
		private RangeViewModel _bigBlindRange;
		private RangeViewModel _anteRange;
		private RangeViewModel _stacksizeRange;
		private bool _isStackizeInM;
		private bool _isStackizeInBb;
		private RangeViewModel _effStacksizeRange;
		private bool _isEffStacksizeInM;
		private bool _isEffStacksizeInBb;
		private RangeViewModel _herosStacksizeRange;
		private bool _isHerosStackizeInBb;
		private bool _isHerosStackizeInM;
		private RangeViewModel _effStackVsHeroRange;
		private RangeViewModel _effStackAmongNextPlayersRange;
		private bool _isEffStackAmongNextPlayersInBB;
		private bool _isEffStackAmongNextPlayersInM;
		private bool _isEffStackVsHeroInBB;
		private bool _isEffStackVsHeroInM;
		private RangeViewModel _handsRange;
		private bool _considerStacksizeInTheEndOfLastHand;
		private PositionsDialogViewModel _playersPositions;
		private PositionsDialogViewModel _herosPositions;
		private bool _isIncludingFilterOr;
		private bool _isExcludingFilterOr;
		private bool _isInPositionToHeroOnPostflop;
		private bool _isOutOfPositionToHeroOnPostflop;
		private bool _isPositionPostlopDoesntMatter;
		/// <summary>
		/// Backs IsActsOnPreflopBeforeHero, not a property of the same name.
		/// </summary>
		private bool _isInPositionToHeroPreflop;
		/// <summary>
		/// Backs IsActsOnPreflopAfterHero.
		/// </summary>
		private bool _isOutOfPositionToHeroPreflop;
		/// <summary>
		/// Backs IsActsOnPreflopDoesntMatter, which is maintained by ChangePreflopActsOnPositions.
		/// </summary>
		private bool _dontConsiderIfHeroIsInPositionToHeroOnPreflop;
		private bool _isReg;
		private bool _isFish;
		private bool _isZoom;
		private bool _isNotPacific;
		private RangeViewModel _chipsumRange;
		private bool _showOnPreflop;
		private bool _showOnFlop;
		private bool _showOnTurn;
		private bool _showOnRiver;
		private RangeViewModel _playersLeftInHandRange;
		private bool _hideIfPlayerFolded;
		private RangeViewModel _effStackOnFirstActionRange;
		private bool _isEffStackOnFirstActionInBB;
		/// <summary>
		/// Backs IsEffStackOnFirstActionInM, which SetModel sets to the opposite of the BB flag.
		/// </summary>
		private bool _isEffStackInMOnFirstAction;
		private RangeViewModel _effStackOnFirstActionAmongVpipedRange;
		private bool _isEffStackOnFirstActionAmongVpipedInBB;
		private bool _isEffStackOnFirstActionAmongVpipedInM;
		private bool _isPlayerDidOpenRaise;
		private bool _isPlayerDid3bet;
		private bool _isPlayerDidCall3bet;
		private bool _isPlayerDidCallOpenRaise;
		private bool _isHuOnFlop;
		private bool _allStreetsSelected;
		private bool _isIgnored;
		private RangeViewModel _opportunities;
		private SelectableMultiEntityViewModel<Filter> _opportunitiesFilterDialog;
		private RoomsDialogViewModel _roomsDialog;
		private bool _playerPostedStraddle;
		private bool _heroPostedStraddle;
		private bool _handHasStraddle;
		private bool _playerNotPostedStraddle;
		private bool _heroNotPostedStraddle;
		private bool _handHasNotStraddle;
		private bool _isOmaha;
		private bool _isHoldem;
		private ListViewModel<Filter, MultiEntityViewModel<Filter>> _includingFilters;
		private ListViewModel<Filter, MultiEntityViewModel<Filter>> _excludingFilters;

		#endregion
	}
}
