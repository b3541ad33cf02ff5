/*
 * Describes one action condition inside a filter: the action type, whether the player or a villain
 * acts, a position set, numeric parameters, stat ranges and an optional player id, all serialized
 * with protobuf-net. Positions are spread over a legacy field and a newer nullable field, and the
 * Positions property merges the two into one value. The description methods turn the condition
 * into WPF text runs, using fonts from the shared ConfigFilterDescription instance. Overlaps
 * checks whether this condition's constraints are all met by another's, and it reads OverlapHelper
 * on both objects, so PrepareToOverlapCheking must run on each one first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Documents;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Poker;
using ZenreVex.Properties;
using ProtoBuf;

namespace ZenreVex.Model
{
	using PopupHudEditor = ZenreVex.Properties.PopupHudEditor;

	/// <summary>
	/// Instances are built with the constructors, the fluent SetPar methods or the builder, and are
	/// then compared pairwise through Overlaps.
	/// </summary>
	[ProtoContract]
	public class ActionInFilter
	{
		/// <summary>
		/// The value that means "any position". The Positions getter returns it for legacy data,
		/// and the setter stores it as null.
		/// </summary>
		private const Positions AllPositions = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 |
		                                       Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO |
		                                       Positions.BTN | Positions.SB | Positions.BB;

		/// <summary>
		/// A stored legacy value equal to this set, which lacks only Straddle, is read back as
		/// AllPositions by the Positions getter.
		/// </summary>
		private const Positions AllPositionsWithoutStraddle = Positions.UTG | Positions.UTG1 | Positions.UTG2 |
		                                                      Positions.MP | Positions.MP1 | Positions.MP2 |
		                                                      Positions.CO | Positions.BTN | Positions.SB |
		                                                      Positions.BB;

		/// <summary>
		/// Overlaps compares this first, so conditions on different action types never overlap.
		/// </summary>
		[ProtoMember(1)]
		public ActionTypes Type;

		/// <summary>
		/// Maps each parameter to a number. The bool overload of SetPar stores flags as 1 or 0. An
		/// empty dictionary makes this condition overlap any other that passes the earlier checks
		/// in Overlaps.
		/// </summary>
		[ProtoMember(2)]
		public Dictionary<ActionParameters, double> Pars;
		[ProtoMember(3)]
		public bool IsPlayersAction;
		/// <summary>
		/// IsRequired makes protobuf-net write this field even when it is zero, so the zero written
		/// by the Positions setter survives a round trip.
		/// </summary>
		[ProtoMember(4, IsRequired = true)]
		public Positions PositionsDeprecated;
		/// <summary>
		/// Any entry here makes Overlaps return false. Only entries with a valid filter id are
		/// shown in the details.
		/// </summary>
		[ProtoMember(5)]
		public List<FilterStatRange> StatRanges;
		/// <summary>
		/// Only affects the footnote run in GetDetailsInlines, and only when StatRanges is
		/// non-empty.
		/// </summary>
		[ProtoMember(6)]
		public bool IsStatRangesAppliedToLeftVillains;
		/// <summary>
		/// Zero means no specific player. Overlaps and GetDetailsInlines both treat zero that way.
		/// </summary>
		[ProtoMember(7)]
		public int PlayerId;
		/// <summary>
		/// Null means "all positions" once the setter has run. On older data it means the value
		/// comes from PositionsDeprecated instead.
		/// </summary>
		[ProtoMember(8)]
		public Positions? PositionsUpdated;

		/// <summary>
		/// Reading order: PositionsUpdated if set, otherwise the legacy field, with 0 or
		/// AllPositionsWithoutStraddle mapped to AllPositions. For example, a legacy value of
		/// BTN|CO with no updated value reads as BTN|CO.
		/// </summary>
		[ProtoIgnore]
		public Positions Positions
		{
			get => PositionsUpdated ?? (PositionsDeprecated != AllPositionsWithoutStraddle && PositionsDeprecated != 0
				? PositionsDeprecated
				: AllPositions);
			// Clearing the legacy field hands control to PositionsUpdated. Storing AllPositions as
			// null keeps IsDefault true. Setting AllPositions leaves null and 0, which the getter
			// reads back as AllPositions.
			set
			{
				PositionsDeprecated = 0;
				PositionsUpdated = value != AllPositions ? value : (Positions?) null;
			}
		}

		/// <summary>
		/// When pars is given, that dictionary itself is stored, so later SetPar calls also change
		/// the caller's dictionary.
		/// </summary>
		public ActionInFilter(ActionTypes type, bool isPlayersAction, Dictionary<ActionParameters, double> pars = null)
		{
			Pars = new Dictionary<ActionParameters, double>();
			// Starts as "any position": PositionsUpdated is null and the getter maps this value
			// straight to AllPositions.
			PositionsDeprecated = AllPositions;
			StatRanges = new List<FilterStatRange>();

			Type = type;
			IsPlayersAction = isPlayersAction;

			if (pars != null)
				Pars = pars;
		}

		/// <summary>
		/// For protobuf and object initializers: an action of unknown type, villain's, any position.
		/// </summary>
		public ActionInFilter() : this(ActionTypes.Unknown, false)
		{
		}

		/// <summary>
		/// Starting point for the fluent builder. Each call returns a new instance.
		/// </summary>
		public static ActionInFilterBuilder Build()
		{
			return new ActionInFilterBuilder();
		}

		/// <summary>
		/// An inverted view of IsPlayersAction. Setting it writes the negation into that field.
		/// </summary>
		public bool IsVillainsAction
		{
			get => !IsPlayersAction;
			set => IsPlayersAction = !value;
		}

		public bool IsRaise => Type == ActionTypes.Raise;

		/// <summary>
		/// True as soon as any of the three keys is present, whatever value it holds.
		/// </summary>
		public bool ContainsFishRegPars => Pars.ContainsKey(ActionParameters.IsFish) ||
		                                   Pars.ContainsKey(ActionParameters.IsReg) ||
		                                   Pars.ContainsKey(ActionParameters.IsFishOrAtLeast2RegsLeft);

        /// <summary>
        /// Shown as the first run in GetDescriptionInlines. The owner decides the "Player " or
        /// "Villain " prefix.
        /// </summary>
        public string GetTitle()
		{
			return (IsPlayersAction ? "Player " : "Villain ") + Type.ToLongAbbrWithS();
		}

		/// <summary>
		/// Type and IsPlayersAction are not tested. This asks only whether the condition adds
		/// nothing beyond its action type and owner: no parameters, no narrowed positions, no stat
		/// ranges and no player id.
		/// </summary>
		public bool IsDefault()
		{
			return Pars.Count == 0 &&
			       PositionsUpdated == null &&
			       StatRanges.Count == 0
			       && PlayerId == 0;
		}

		/// <summary>
		/// Evaluated lazily. The title run comes first, in the font for the owner. Every detail run
		/// then gets the configured indent added to the front of its text.
		/// </summary>
		public IEnumerable<Inline> GetDescriptionInlines()
		{
			ConfigFilterDescription configFilterDescription = ConfigFilterDescription.I;
			yield return new Run(GetTitle())
				.WithFontOptions(IsPlayersAction
					? configFilterDescription.PlayersActionFont
					: configFilterDescription.VillainsActionFont);
			foreach (Run run in GetDetailsInlines())
			{
				// GetDetailsInlines makes new runs on each enumeration, so adding the indent here
				// never doubles up across calls.
				run.Text = configFilterDescription.Indent + run.Text;
				yield return run;
			}
		}

		/// <summary>
		/// Yields detail runs in a fixed order: positions, player id, parameter descriptions, stat
		/// ranges, then the stat-range footnote.
		/// </summary>
		public IEnumerable<Run> GetDetailsInlines()
		{
			ConfigFilterDescription configFilterDescription = ConfigFilterDescription.I;

			// The literal equals AllPositions, so the position line appears only when the set has
			// been narrowed.
			if (Positions != (Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP |
			                  Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB))
				yield return new Run(Properties.Poker.Position + ": " + Positions.ToStringRepresentation()).WithFontOptions(
					configFilterDescription.DetailsFont);
			// Zero means no player constraint, so no line is shown for it.
			if (PlayerId != 0)
				yield return new Run("Player Id = " + PlayerId).WithFontOptions(
					configFilterDescription.DetailsFont);
			foreach (Run run in Pars.GetDescription(AutoDescriptionHelper.GetDescription))
				yield return run;
			// Ranges whose FilterId is not a valid Filter id produce no run. They still count
			// toward the StatRanges.Count test for the footnote below.
			foreach (FilterStatRange statRange in StatRanges)
				if (statRange.FilterId.IsValidEntityId<Filter>())
					yield return new Run(statRange.GetDescription())
						.WithFontOptions(configFilterDescription.DetailsFont);
			if (StatRanges.Count > 0 && IsStatRangesAppliedToLeftVillains)
				yield return new Run("*" + PopupHudEditor.StatRangesAppliedToLeftVillains)
					.WithFontOptions(configFilterDescription.FootnoteFont);
		}

		/// <summary>
		/// Sets both ends of the big-blind amount range. For example, SetBetSizing(2, 3) stores
		/// AmountInBBLeft = 2 and AmountInBBRight = 3. Returns this so calls can be chained.
		/// </summary>
		public ActionInFilter SetBetSizing(double left, double right)
		{
			return SetPar(ActionParameters.AmountInBBLeft, left).SetPar(ActionParameters.AmountInBBRight, right);
		}

		/// <summary>
		/// Replaces any earlier value for the same parameter.
		/// </summary>
		public ActionInFilter SetPar(ActionParameters par, double value)
		{
			Pars.AddOrSet(par, value);
			return this;
		}

		/// <summary>
		/// Flag form: SetPar(p) stores 1, and SetPar(p, false) stores 0, which still counts as
		/// present for ContainsKey checks.
		/// </summary>
		public ActionInFilter SetPar(ActionParameters par, bool value = true)
		{
			Pars.AddOrSet(par, value ? 1 : 0);
			return this;
		}

		public void RemovePar(ActionParameters par)
		{
			Pars.RemoveIfExists(par);
		}

		/// <summary>
		/// OverlapHelper is assigned only here, so it stays null until this is called. Overlaps
		/// reads it on both objects once neither Pars is empty.
		/// </summary>
		public ActionInFilter PrepareToOverlapCheking()
		{
			OverlapHelper = new ActionParametersHelper(Pars).Build();
			return this;
		}

		public ActionParametersHelper OverlapHelper { get; private set; }

        /// <summary>
        /// Asymmetric. It is true when every constraint this condition sets is met by other, and
        /// constraints this one leaves unset are ignored. For example, this with no parameters
        /// overlaps other with many parameters, but not the other way round.
        /// </summary>
        public bool Overlaps(ActionInFilter other)
		{
			if (Type != other.Type)
				return false;
			if (IsPlayersAction != other.IsPlayersAction)
				return false;
			if (!Positions.Overlaps(other.Positions))
				return false;
			// A PlayerId of zero on this side accepts any player. A non-zero id must match
			// exactly.
			if (PlayerId != 0 && PlayerId != other.PlayerId)
				return false;
			// Any stat range on this side ends the check with false, whatever the other side
			// holds.
			if (StatRanges.Count > 0)
				return false;

			if (Pars.Count == 0)
				return true;
			// At this point this condition has parameters, so an unconstrained other cannot meet
			// them.
			if (other.Pars.Count == 0)
				return false;

			// Unlike the checks below, this one runs even when this side has no reg or fish
			// parameters, so both sides must agree on having them.
			if (OverlapHelper.ContainsRegFishPars != other.OverlapHelper.ContainsRegFishPars)
				return false;

			// Nullable flags: null on this side means unconstrained. A value on this side must
			// equal other's, and a null on other counts as a mismatch.
			if (OverlapHelper.IsFirstNonFoldActionOnStreet != null
			    && OverlapHelper.IsFirstNonFoldActionOnStreet != other.OverlapHelper.IsFirstNonFoldActionOnStreet)
				return false;

			if (OverlapHelper.IsRaisePossible != null
			    && OverlapHelper.IsRaisePossible != other.OverlapHelper.IsRaisePossible)
				return false;

			// Range pattern used for every range below: if this side has a range, other must have
			// one too and the two must intersect. For example, [2, 3] against [2.5, 4] passes, but
			// against no range it fails.
			if (OverlapHelper.AmountInBBRange != null
			    && (other.OverlapHelper.AmountInBBRange == null
			        || !OverlapHelper.AmountInBBRange.Overlaps(other.OverlapHelper.AmountInBBRange)))
				return false;

			if (OverlapHelper.AmountToPotRange != null
			    && (other.OverlapHelper.AmountToPotRange == null
			        || !OverlapHelper.AmountToPotRange.Overlaps(other.OverlapHelper.AmountToPotRange)))
				return false;

			if (OverlapHelper.AmountToInitialPotRange != null
			    && (other.OverlapHelper.AmountToInitialPotRange == null
			        || !OverlapHelper.AmountToInitialPotRange.Overlaps(other.OverlapHelper.AmountToInitialPotRange)))
				return false;

			if (OverlapHelper.AmountInMRange != null
			    && (other.OverlapHelper.AmountInMRange == null
			        || !OverlapHelper.AmountInMRange.Overlaps(other.OverlapHelper.AmountInMRange)))
				return false;

			if (OverlapHelper.AmountToPrevActionRange != null)
				if (other.OverlapHelper.AmountToPrevActionRange == null ||
				    !OverlapHelper.AmountToPrevActionRange.Overlaps(other.OverlapHelper.AmountToPrevActionRange))
					return false;
			if (OverlapHelper.PotBeforeActionRange != null
			    && (other.OverlapHelper.PotBeforeActionRange == null
			        || !OverlapHelper.PotBeforeActionRange.Overlaps(other.OverlapHelper.PotBeforeActionRange)))
				return false;

			if (OverlapHelper.StacksizeToInitPotRange != null
			    && (other.OverlapHelper.StacksizeToInitPotRange == null
			        || !OverlapHelper.StacksizeToInitPotRange.Overlaps(other.OverlapHelper.StacksizeToInitPotRange)))
				return false;

			if (OverlapHelper.StacksizeInBBRange != null
			    && (other.OverlapHelper.StacksizeInBBRange == null
			        || !OverlapHelper.StacksizeInBBRange.Overlaps(other.OverlapHelper.StacksizeInBBRange)))
				return false;

			if (OverlapHelper.StacksizeInMRange != null
			    && (other.OverlapHelper.StacksizeInMRange == null
			        || !OverlapHelper.StacksizeInMRange.Overlaps(other.OverlapHelper.StacksizeInMRange)))
				return false;

			if (OverlapHelper.EffStacksizeInBBRange != null
			    && (other.OverlapHelper.EffStacksizeInBBRange == null
			        || !OverlapHelper.EffStacksizeInBBRange.Overlaps(other.OverlapHelper.EffStacksizeInBBRange)))
				return false;

			if (OverlapHelper.EffStacksizeInMRange != null)
				if (other.OverlapHelper.EffStacksizeInMRange == null ||
				    !OverlapHelper.EffStacksizeInMRange.Overlaps(other.OverlapHelper.EffStacksizeInMRange))
					return false;

			if (OverlapHelper.EffStacksizeToInitPotRange != null
			    && (other.OverlapHelper.EffStacksizeToInitPotRange == null
			        || !OverlapHelper.EffStacksizeToInitPotRange.Overlaps(other.OverlapHelper.EffStacksizeToInitPotRange)))
				return false;

			if (OverlapHelper.EffStacksizeToPrevActionRange != null
			    && (other.OverlapHelper.EffStacksizeToPrevActionRange == null
			        || !OverlapHelper.EffStacksizeToPrevActionRange.Overlaps(other.OverlapHelper
				        .EffStacksizeToPrevActionRange)))
				return false;

			if (OverlapHelper.EffStacksizeToPotRange != null
			    && (other.OverlapHelper.EffStacksizeToPotRange == null
			        || !OverlapHelper.EffStacksizeToPotRange.Overlaps(other.OverlapHelper.EffStacksizeToPotRange)))
				return false;

			if (OverlapHelper.EffStacksizeAmongVpipedInBBRange != null
			    && (other.OverlapHelper.EffStacksizeAmongVpipedInBBRange == null
			        || !OverlapHelper.EffStacksizeAmongVpipedInBBRange.Overlaps(other.OverlapHelper
				        .EffStacksizeAmongVpipedInBBRange)))
				return false;

			if (OverlapHelper.EffStacksizeAmongVpipedInMRange != null
			    && (other.OverlapHelper.EffStacksizeAmongVpipedInMRange == null
			        || !OverlapHelper.EffStacksizeAmongVpipedInMRange.Overlaps(other.OverlapHelper
				        .EffStacksizeAmongVpipedInMRange)))
				return false;

			if (OverlapHelper.PossibleCallRangeInBBRange != null
			    && (other.OverlapHelper.PossibleCallRangeInBBRange == null
			        || !OverlapHelper.PossibleCallRangeInBBRange.Overlaps(other.OverlapHelper.PossibleCallRangeInBBRange)))
				return false;

			if (OverlapHelper.PossibleCallRangeInMRange != null
			    && (other.OverlapHelper.PossibleCallRangeInMRange == null
			        || !OverlapHelper.PossibleCallRangeInMRange.Overlaps(other.OverlapHelper.PossibleCallRangeInMRange)))
				return false;

			if (OverlapHelper.PossibleCallRangeToPotRange != null
			    && (other.OverlapHelper.PossibleCallRangeToPotRange == null
			        || !OverlapHelper.PossibleCallRangeToPotRange.Overlaps(other.OverlapHelper
				        .PossibleCallRangeToPotRange)))
				return false;

			if (OverlapHelper.PossibleCallRangeToEffStacksizeRange != null
			    && (other.OverlapHelper.PossibleCallRangeToEffStacksizeRange == null
			        || !OverlapHelper.PossibleCallRangeToEffStacksizeRange.Overlaps(other.OverlapHelper
				        .PossibleCallRangeToEffStacksizeRange)))
				return false;

			if (OverlapHelper.PossibleCallRangeToInitialPotRange != null
			    && (other.OverlapHelper.PossibleCallRangeToInitialPotRange == null
			        || !OverlapHelper.PossibleCallRangeToInitialPotRange.Overlaps(other.OverlapHelper
				        .PossibleCallRangeToInitialPotRange)))
				return false;

			if (OverlapHelper.PossibleCallRangeToPrevActionRange != null
			    && (other.OverlapHelper.PossibleCallRangeToPrevActionRange == null
			        || !OverlapHelper.PossibleCallRangeToPrevActionRange.Overlaps(other.OverlapHelper
				        .PossibleCallRangeToPrevActionRange)))
				return false;

			if (OverlapHelper.PossibleRaiseRangeInBBRange != null
			    && (other.OverlapHelper.PossibleRaiseRangeInBBRange == null
			        || !OverlapHelper.PossibleRaiseRangeInBBRange.Overlaps(other.OverlapHelper
				        .PossibleRaiseRangeInBBRange)))
				return false;

			if (OverlapHelper.PossibleRaiseRangeInMRange != null
			    && (other.OverlapHelper.PossibleRaiseRangeInMRange == null
			        || !OverlapHelper.PossibleRaiseRangeInMRange.Overlaps(other.OverlapHelper.PossibleRaiseRangeInMRange)))
				return false;

			if (OverlapHelper.PossibleRaiseRangeToPotRange != null
			    && (other.OverlapHelper.PossibleRaiseRangeToPotRange == null
			        || !OverlapHelper.PossibleRaiseRangeToPotRange.Overlaps(other.OverlapHelper
				        .PossibleRaiseRangeToPotRange)))
				return false;

			if (OverlapHelper.PossibleRaiseRangeToEffStacksizeRange != null
			    && (other.OverlapHelper.PossibleRaiseRangeToEffStacksizeRange == null
			        || !OverlapHelper.PossibleRaiseRangeToEffStacksizeRange.Overlaps(other.OverlapHelper
				        .PossibleRaiseRangeToEffStacksizeRange)))
				return false;

			if (OverlapHelper.RangePossibleRaiseRangeToInitialPot != null
			    && (other.OverlapHelper.RangePossibleRaiseRangeToInitialPot == null
			        || !OverlapHelper.RangePossibleRaiseRangeToInitialPot.Overlaps(other.OverlapHelper
				        .RangePossibleRaiseRangeToInitialPot)))
				return false;

			if (OverlapHelper.PossibleRaiseRangeToPrevActionRange != null
			    && (other.OverlapHelper.PossibleRaiseRangeToPrevActionRange == null
			        || !OverlapHelper.PossibleRaiseRangeToPrevActionRange.Overlaps(other.OverlapHelper
				        .PossibleRaiseRangeToPrevActionRange)))
				return false;

			if (OverlapHelper.PossibleBetAmountInBBRange != null
			    && (other.OverlapHelper.PossibleBetAmountInBBRange == null
			        || !OverlapHelper.PossibleBetAmountInBBRange.Overlaps(other.OverlapHelper
				        .PossibleBetAmountInBBRange)))
				return false;

			if (OverlapHelper.PossibleBetAmountInMRange != null
			    && (other.OverlapHelper.PossibleBetAmountInMRange == null
			        || !OverlapHelper.PossibleBetAmountInMRange.Overlaps(other.OverlapHelper.PossibleBetAmountInMRange)))
				return false;

			if (OverlapHelper.PossibleBetAmountToPotRange != null
			    && (other.OverlapHelper.PossibleBetAmountToPotRange == null
			        || !OverlapHelper.PossibleBetAmountToPotRange.Overlaps(other.OverlapHelper.PossibleBetAmountToPotRange)))
				return false;

			if (OverlapHelper.PossibleBetAmountToInitialPotRange != null
			    && (other.OverlapHelper.PossibleBetAmountToInitialPotRange == null
			        || !OverlapHelper.PossibleBetAmountToInitialPotRange.Overlaps(other.OverlapHelper
				        .PossibleBetAmountToInitialPotRange)))
				return false;

			if (OverlapHelper.PossibleBetAmountToPrevActionRange != null
			    && (other.OverlapHelper.PossibleBetAmountToPrevActionRange == null
			        || !OverlapHelper.PossibleBetAmountToPrevActionRange.Overlaps(other.OverlapHelper
				        .PossibleBetAmountToPrevActionRange)))
				return false;

			if (OverlapHelper.BetSizeToEffStackRange != null
			    && (other.OverlapHelper.BetSizeToEffStackRange == null
			        || !OverlapHelper.BetSizeToEffStackRange.Overlaps(other.OverlapHelper.BetSizeToEffStackRange)))
				return false;

			// Flag checks, where each non-null flag here must be matched exactly by other.
			if (OverlapHelper.IsReg != null)
				if (OverlapHelper.IsReg != other.OverlapHelper.IsReg)
					return false;

			if (OverlapHelper.IsFish != null)
				if (OverlapHelper.IsFish != other.OverlapHelper.IsFish)
					return false;

			if (OverlapHelper.IsFishOrAtLeast2RegsLeft != null)
				if (OverlapHelper.IsFishOrAtLeast2RegsLeft != other.OverlapHelper.IsFishOrAtLeast2RegsLeft)
					return false;

			if (OverlapHelper.NotPostedStraddle != null)
				if (OverlapHelper.NotPostedStraddle != other.OverlapHelper.NotPostedStraddle)
					return false;

			if (OverlapHelper.IsLimp != null)
				if (OverlapHelper.IsLimp != other.OverlapHelper.IsLimp)
					return false;

			if (OverlapHelper.IsNotLimp != null)
				if (OverlapHelper.IsNotLimp != other.OverlapHelper.IsNotLimp)
					return false;

			if (OverlapHelper.IsNotHeroByNickname != null)
				if (OverlapHelper.IsNotHeroByNickname != other.OverlapHelper.IsNotHeroByNickname)
					return false;

			if (OverlapHelper.IsCallAllinPossible != null)
				if (OverlapHelper.IsCallAllinPossible != other.OverlapHelper.IsCallAllinPossible)
					return false;

			if (OverlapHelper.IsCallNotAllinPossible != null)
				if (OverlapHelper.IsCallNotAllinPossible != other.OverlapHelper.IsCallNotAllinPossible)
					return false;

			if (OverlapHelper.IsRaiseNotAllinPossible != null)
				if (OverlapHelper.IsRaiseNotAllinPossible != other.OverlapHelper.IsRaiseNotAllinPossible)
					return false;

			if (OverlapHelper.HadLimpOpp != null)
			{
				if (OverlapHelper.HadLimpOpp != other.OverlapHelper.HadLimpOpp)
					return false;
			}

			if (OverlapHelper.IsHeroLeftInHand != null)
				if (OverlapHelper.IsHeroLeftInHand != other.OverlapHelper.IsHeroLeftInHand)
					return false;

			if (OverlapHelper.IsHeroByNickname != null)
				if (OverlapHelper.IsHeroByNickname != other.OverlapHelper.IsHeroByNickname)
					return false;

			if (OverlapHelper.OnlyAllin != null)
				if (OverlapHelper.OnlyAllin != other.OverlapHelper.OnlyAllin)
					return false;

			if (OverlapHelper.ExcludeAllin != null)
				if (OverlapHelper.ExcludeAllin != other.OverlapHelper.ExcludeAllin)
					return false;

			if (OverlapHelper.IsOutOfPositionToEveryone != null)
				if (OverlapHelper.IsOutOfPositionToEveryone != other.OverlapHelper.IsOutOfPositionToEveryone)
					return false;

			if (OverlapHelper.IsInPositionToEveryone != null)
				if (OverlapHelper.IsInPositionToEveryone != other.OverlapHelper.IsInPositionToEveryone)
					return false;

			if (OverlapHelper.IsInPositionPostflopToAllVpiped != null)
				if (OverlapHelper.IsInPositionPostflopToAllVpiped != other.OverlapHelper.IsInPositionPostflopToAllVpiped)
					return false;

			if (OverlapHelper.IsOutOfPositionPostflopToAllVpiped != null)
				if (OverlapHelper.IsOutOfPositionPostflopToAllVpiped != other.OverlapHelper
					    .IsOutOfPositionPostflopToAllVpiped)
					return false;

			if (OverlapHelper.IsFirstRaiseOnStreet != null)
				if (OverlapHelper.IsFirstRaiseOnStreet != other.OverlapHelper.IsFirstRaiseOnStreet)
					return false;

			if (OverlapHelper.IsFirstRaiseOnStreetPossible != null)
				if (OverlapHelper.IsFirstRaiseOnStreetPossible != other.OverlapHelper.IsFirstRaiseOnStreetPossible)
					return false;

			if (OverlapHelper.IsFirstPlayersActionOnStreet != null)
				if (OverlapHelper.IsFirstPlayersActionOnStreet != other.OverlapHelper.IsFirstPlayersActionOnStreet)
					return false;

			if (OverlapHelper.IsLastNonFoldActionOnStreet != null)
				if (OverlapHelper.IsLastNonFoldActionOnStreet != other.OverlapHelper.IsLastNonFoldActionOnStreet)
					return false;

			if (OverlapHelper.IsLastPlayersActionOnStreet != null)
				if (OverlapHelper.IsLastPlayersActionOnStreet != other.OverlapHelper.IsLastPlayersActionOnStreet)
					return false;

			if (OverlapHelper.PostedStraddle != null)
				if (OverlapHelper.PostedStraddle != other.OverlapHelper.PostedStraddle)
					return false;

			// This check returns its own result directly, so it has to stay last. Any check placed
			// after it would be skipped whenever this range is set.
			if (OverlapHelper.PlayersLeftInHandRange != null)
			{
				if (other.OverlapHelper.PlayersLeftInHandRange == null)
					return false;
				return OverlapHelper.PlayersLeftInHandRange.Overlaps(other.OverlapHelper.PlayersLeftInHandRange);
			}

			// Every constraint set on this side is met by other.
			return true;
		}

		/// <summary>
		/// For example, a player raise with two parameters gives "Player Raise (2)". With no
		/// parameters the null argument formats as empty, which leaves a trailing space.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0} {1} {2}",
				IsPlayersAction ? "Player" : "Villain",
				Type,
				Pars.Count > 0 ? "(" + Pars.Count + ")" : null);
		}
	}
}
