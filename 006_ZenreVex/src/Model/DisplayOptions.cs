/*
 * Holds one set of HUD display conditions that protobuf-net stores by member tag. A static Default
 * instance, built by the parameterless constructor, is the reference for what counts as unset.
 * Fields are grouped by the Initial and Dynamic attributes, and reflection over those groups
 * drives both merging and the readable summary. Merging runs CopyNonDefaultValuesTo, then
 * ReplaceOptions clears the opposite flags. The summary runs GetDescriptionInlines through the
 * initial and dynamic stroke methods, which keep only non-default fields and turn them into text
 * with GetFieldDescription; separate predicates sort options by whether they can be decided at
 * hand start or need later actions.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using DynamicAttribute = ZenreVex.Common.DynamicAttribute;
using System.Windows.Documents;
using ZenreVex.Model.Interfaces;
using static ZenreVex.Properties.PopupHudEditor;
using ZenreVex.DataView;

namespace ZenreVex.Model
{
    /// <summary>
    /// Member tag numbers below are the serialized identity of each field, so a tag must keep its
    /// number and must not be given to another field once data has been stored.
    /// </summary>
    [ProtoContract]
    public class DisplayOptions : IHasDisplayFilters, IHasFiltersToImport
    {
        #region INITIAL fields

        /// <summary>
        /// Initial marks conditions known when the hand starts; GetInitialFields collects these for
        /// the INITIAL section of the description unless DescriptionIgnore is also present.
        /// </summary>
        [Initial]
        [ProtoMember(1)] public Range InitialPlayersRange;

        [Initial]
        [ProtoMember(2)] public Range BBRange;

        [Initial]
        [ProtoMember(3)] public Range InitialStacksizeInMRange;

        [Initial]
        [ProtoMember(4)] public Range EffInitialStacksizeInMRange;

        [Initial]
        [ProtoMember(5)] public Range InitialStacksizeInBBRange;

        [Initial]
        [ProtoMember(6)] public Range EffInitialStacksizeInBBRange;

        [Initial]
        [ProtoMember(7)] public Range HandsRange;

        /// <summary>
        /// IsRequired makes protobuf-net write this flags value even when it equals the enum's
        /// default, so a stored value is read back rather than left at the constructor's
        /// all-positions value.
        /// </summary>
        [Initial]
        [ProtoMember(10,IsRequired = true)] public Positions Position;
        [Initial]
        [ProtoMember(11,IsRequired = true)] public Positions HerosPosition;

        [Initial]
        [ProtoMember(12)] public bool IsInPositionToHero;
        [Initial]
        [ProtoMember(13)] public bool IsOutOfPositionToHero;

        [Initial]
        [ProtoMember(14)] public bool IsReg;
        [Initial]
        [ProtoMember(15)] public bool IsFish;

        /// <summary>
        /// Dynamic marks conditions that can change during the hand; GetDynamicFields collects them
        /// for the DYNAMIC section. IsDefault(FieldInfo) compares only this list's count with
        /// Default's empty list, so any non-empty list counts as set.
        /// </summary>
        [Dynamic]
        [ProtoMember(16)] public List<int> FiltersToHit;
        
        /// <summary>
        /// The four street flags are true after the constructor runs; IsRequired keeps a false
        /// value on the wire, because protobuf-net otherwise omits a bool equal to false and the
        /// constructor's true would remain. DescriptionIgnore keeps them out of the field list, and
        /// GetStreetsOptionsDecstiption describes them instead.
        /// </summary>
        [Dynamic]
        [ProtoMember(17,IsRequired = true)] [DescriptionIgnore] public bool ShowOnPreflop;
        [Dynamic]
        [ProtoMember(18,IsRequired = true)] [DescriptionIgnore] public bool ShowOnFlop;
        [Dynamic]
        [ProtoMember(19,IsRequired = true)] [DescriptionIgnore] public bool ShowOnTurn;
        [Dynamic]
        [ProtoMember(20,IsRequired = true)] [DescriptionIgnore] public bool ShowOnRiver;

        [Initial]
        [ProtoMember(21)] public Range HerosInitialStacksizeInBBRange;

        [Initial]
        [ProtoMember(22)] public Range HerosInitialStacksizeInMRange;

        [Initial]
        [ProtoMember(23)] public bool IsInPositionToHeroPreflop;
        [Initial]
        [ProtoMember(24)] public bool IsOutOfPositionToHeroPreflop;

        /// <summary>
        /// Filter ids that hide the HUD; IsExcludingFiltersOR chooses the at-least-one or all
        /// wording shown by ExcludingFiltersDescription.
        /// </summary>
        [Dynamic]
        [ProtoMember(25)] public List<int> ExcludingFilters;

        /// <summary>
        /// Starts at 2 to 10 like InitialPlayersRange, so the predicates below test it with
        /// IsFrom2To10 rather than IsZeroToInf.
        /// </summary>
        [Dynamic]
        [ProtoMember(26)] public Range PlayersLeftRange;

        [Initial]
        [ProtoMember(27)] public bool IsZoom;
        [Initial]
        [ProtoMember(28)] public bool IsPacific;

        [Initial]
        [ProtoMember(29)] public Range Ante;

        [Initial]
        [ProtoMember(30)] public Range EffInitialStackVsHeroInBB;
        [Initial]
        [ProtoMember(31)] public Range EffInitialStackVsHeroInM;

        [Initial]
        [ProtoMember(32)] public Range Chipsum;

        [Initial]
        [ProtoMember(33)] public bool IsNotPacific;

        [Dynamic]
        [ProtoMember(34)] public bool HideWhenPlayerFolded;

        /// <summary>
        /// In this class these flags only choose the at-least-one or all wording in the filter
        /// descriptions; EqualsByReflection and IsDefault() both leave them out of their
        /// comparisons.
        /// </summary>
        [DescriptionIgnore]
        [ProtoMember(35)] public bool IsIncludingFiltersOR;
        [DescriptionIgnore]
        [ProtoMember(36,IsRequired = true)] public bool IsExcludingFiltersOR;

        [Dynamic]
        [ProtoMember(38)] public bool IsPlayerDidOpenRaise;
        [Dynamic]
        [ProtoMember(39)] public bool IsPlayerDid3bet;
        [Dynamic]
        [ProtoMember(40)] public bool IsPlayerDidCall3bet;
        [Dynamic]
        [ProtoMember(41)] public bool IsPlayerDidCallOpenRaise;
        [Dynamic]
        [ProtoMember(42)] public bool IsHuOnFlop;

        [Initial]
        [ProtoMember(43)] public bool IsIgnored;

        [Dynamic]
        [ProtoMember(44)] public Range EffStackOnFirstActionRange;
        [Dynamic]
        [ProtoMember(45)] public Range EffStackOnFirstActionAmongVpipedRange;
        /// <summary>
        /// IsDefault() does not check these flags, but CopyNonDefaultValuesTo still copies them
        /// when they are true, since it walks every public instance field.
        /// </summary>
        [DescriptionIgnore]
        [ProtoMember(47,IsRequired = true)] public bool IsEffStackOnFirstActionInBB;
        [DescriptionIgnore]
        [ProtoMember(48,IsRequired = true)] public bool IsEffStackOnFirstActionAmongVpipedInBB;

        [Initial]
        [ProtoMember(49)] public Range Opportunities;

        /// <summary>
        /// Filter id tied to Opportunities; GetFiltersToImport treats zero as none. It carries
        /// Initial, but DescriptionIgnore keeps it out of the generic list, and
        /// OpportunitiesDescription shows the filter name instead.
        /// </summary>
        [DescriptionIgnore]
        [ProtoMember(50), Initial] public int OpportuniesFilterId;

		[Initial]
        [ProtoMember(52)] public Range EffInitialStackAmongNextPlayersInBB;
        [Initial]
        [ProtoMember(53)] public Range EffInitialStackAmongNextPlayersInM;

		/// <summary>
		/// OpportunitiesDescription appends the filter name only when this is true.
		/// </summary>
		[Initial]
	    [DescriptionIgnore]
        [ProtoMember(54)] public bool IsOpportunityFilterIdSetManually;

        /// <summary>
        /// The room lists carry neither Initial nor Dynamic, so they never appear in the
        /// field-driven description. Default leaves them null, and IsDefault() treats any non-null
        /// list, even an empty one, as a change.
        /// </summary>
        [ProtoMember(55)]
        public List<Rooms> IncludingRooms;

        [ProtoMember(56)]
        public List<Rooms> ExcludingRooms;

        /// <summary>
        /// Each straddle condition has an opposite Not flag; ReplaceOptions clears the opposite on
        /// the receiving instance when the incoming options set one.
        /// </summary>
        [Initial]
        [ProtoMember(57)]
        public bool PlayerPostedStraddle;

        [Initial]
        [ProtoMember(58)]
        public bool HeroPostedStraddle;

        [Initial]
        [ProtoMember(59)]
        public bool HandHasStraddle;

        [Initial]
        [ProtoMember(60)]
        public bool PlayerNotPostedStraddle;

        [Initial]
        [ProtoMember(61)]
        public bool HeroNotPostedStraddle;

        [Initial]
        [ProtoMember(62)]
        public bool HandHasNotStraddle;

        /// <summary>
        /// Null is the default here, so IsDefault() requires null and the field is skipped in the
        /// description while unset.
        /// </summary>
        [ProtoMember(63)]
        [Initial]
        public PokerGames? PokerGame;

        #endregion

        #region DESCRIPTION properties

        /// <summary>
        /// GetCustomDescriptions finds properties named as a field plus Description, and
        /// GetFieldDescription uses them in place of the generic text, so renaming either side
        /// breaks the pairing. PlayerPosition comes from the static import of the editor resources.
        /// </summary>
        public string PositionDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => $"{PlayerPosition}: {(Position == Positions.None ? "NONE" : Position.ToStringRepresentation())}";
		}
   
        /// <summary>
        /// Inside the class the simple name HerosPosition resolves to the field, so the resource
        /// label has to be fully qualified here.
        /// </summary>
        public string HerosPositionDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => $"{Properties.PopupHudEditor.HerosPosition}: {(HerosPosition == Positions.None ? "NONE" : HerosPosition.ToStringRepresentation())}";
		}
   
        /// <summary>
        /// Returns a fixed label, so a set IsIgnored shows only the resource text with no value.
        /// </summary>
        public string IsIgnoredDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Properties.PopupHudEditor.DoNotShow;
		}

        /// <summary>
        /// The label is the Opportunities resource. When the filter id is valid and
        /// IsOpportunityFilterIdSetManually is true, a space and the filter name follow; when the
        /// id is valid but not set manually, only the space is added.
        /// </summary>
        public string OpportunitiesDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Opportunities.GetDescription(Properties.Poker.Opportunities + (OpportuniesFilterId.IsValidEntityId<Filter>() ? " " + (IsOpportunityFilterIdSetManually ? OpportuniesFilterId.GetFilter().Name : null) : null), 2);
		}

        /// <summary>
        /// The text opens with a newline so it forms its own block, and the header wording depends
        /// on IsIncludingFiltersOR. Each filter from GetFilters that passes NotNull then goes on
        /// its own line behind the configured indent; ids resolving to A and B give two indented
        /// lines.
        /// </summary>
        public string FiltersToHitDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => $"\n{ShowWhenPlayerHits} {(IsIncludingFiltersOR ? Properties.Common.AtLeastOne : Properties.Common.All)} {OfTheFollowingFilters}\n" +
                   $"{(FiltersToHit.GetFilters().NotNull().AggregateToStr(x => ConfigFilterDescription.I.Indent + x.Name, "\n"))}";
		}

        /// <summary>
        /// Same layout as FiltersToHitDescription, driven by ExcludingFilters and
        /// IsExcludingFiltersOR.
        /// </summary>
        public string ExcludingFiltersDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => $"\n{DontShowWhenPlayerHits} {(IsExcludingFiltersOR ? Properties.Common.AtLeastOne : Properties.Common.All)} {OfTheFollowingFilters}\n" +
                    $"{(ExcludingFilters.GetFilters().NotNull().AggregateToStr(x => ConfigFilterDescription.I.Indent + x.Name, "\n"))}";
		}

        /// <summary>
        /// Null stays null, Omaha maps to the Omaha text, and every other value falls through to
        /// the Hold'em text.
        /// </summary>
        public string PokerGameDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (PokerGame == null)
                {
                    return null;
                }

                if (PokerGame ==  PokerGames.Omaha)
                {
                    return Properties.Poker.Omaha;
                }

                return Properties.Poker.Holdem;
            }
            
		}


        /// <summary>
        /// Including rooms win over excluding rooms. A list whose count equals
        /// RoomsHelper.RoomsCount is treated as no restriction and skipped. Only the first three
        /// names are listed; with five rooms the text shows three names followed by an ellipsis.
        /// </summary>
        public string RoomsDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (IncludingRooms?.Count > 0 && IncludingRooms.Count != RoomsHelper.RoomsCount)
                {
                    return $"{Properties.Poker.Rooms}: {IncludingRooms.Take(3).AggregateToStr(x => x.FullName(), ", ")}{(IncludingRooms.Count > 3 ? "..." : null)}";
                }

                if (ExcludingRooms?.Count > 0 && ExcludingRooms.Count != RoomsHelper.RoomsCount)
                {
                    return $"{Properties.Common.Not} {Properties.Poker.Rooms}: {ExcludingRooms.Take(3).AggregateToStr(x => x.FullName(), ", ")}{(ExcludingRooms.Count > 3 ? "..." : null)}";
                }

                return null;
            }
        }
        #endregion

        /// <summary>
        /// Reference instance built by the constructor. IsDefault() and IsDefault(FieldInfo)
        /// compare against it, and so do copying and descriptions, so the constructor's values
        /// define what unset means.
        /// </summary>
        public static DisplayOptions Default = new DisplayOptions();

        /// <summary>
        /// Options that hide nothing: every range spans zero to infinity, but the player-count and
        /// players-left ranges, which span 2 to 10; all positions, every street, no filters.
        /// </summary>
        public DisplayOptions()
        {
            InitialPlayersRange = new Range(2, 10);
            PlayersLeftRange = new Range(2, 10);
            BBRange = Range.ZeroToInf;
            InitialStacksizeInMRange = Range.ZeroToInf;
            EffInitialStacksizeInMRange = Range.ZeroToInf;
            InitialStacksizeInBBRange = Range.ZeroToInf;
            EffInitialStacksizeInBBRange = Range.ZeroToInf;
            HandsRange = Range.ZeroToInf;
            HerosInitialStacksizeInBBRange = Range.ZeroToInf;
            HerosInitialStacksizeInMRange = Range.ZeroToInf;
            Ante = Range.ZeroToInf;
            EffInitialStackVsHeroInBB = Range.ZeroToInf;
            EffInitialStackVsHeroInM = Range.ZeroToInf;
            Chipsum = Range.ZeroToInf;
            EffStackOnFirstActionRange = Range.ZeroToInf;
            EffStackOnFirstActionAmongVpipedRange = Range.ZeroToInf;
            Opportunities = Range.ZeroToInf;
            EffInitialStackAmongNextPlayersInBB = Range.ZeroToInf;
            EffInitialStackAmongNextPlayersInM = Range.ZeroToInf;
            // IsDefault() compares both position fields with this exact combination, so adding a
            // position here needs the same change there.
            Position = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;
            HerosPosition = Position;
            ShowOnPreflop = ShowOnFlop = ShowOnTurn = ShowOnRiver = true;
            FiltersToHit = new List<int>();
            ExcludingFilters = new List<int>();
        }
        

        /// <summary>
        /// Reports whether these options impose no condition at all; each group of checks returns
        /// false on any difference from Default. Fields not named here, such as
        /// OpportuniesFilterId, the OR flags and the in-BB flags, do not affect the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDefault()
        {
            // Ranges are tested with IsZeroToInf, except the two player-count ranges, which are
            // compared by Equals against Default's 2-to-10 values.
            if (!InitialStacksizeInBBRange.IsZeroToInf ||
                !InitialStacksizeInMRange.IsZeroToInf ||
                !EffInitialStacksizeInBBRange.IsZeroToInf ||
                !EffInitialStacksizeInMRange.IsZeroToInf || 
                !EffInitialStackVsHeroInBB.IsZeroToInf ||
                !EffInitialStackVsHeroInM.IsZeroToInf ||
                !EffInitialStackAmongNextPlayersInBB.IsZeroToInf ||
                !EffInitialStackAmongNextPlayersInM.IsZeroToInf ||
                !HandsRange.IsZeroToInf || 
                !HerosInitialStacksizeInBBRange.IsZeroToInf ||
                !HerosInitialStacksizeInMRange.IsZeroToInf ||
                !Equals(InitialPlayersRange, Default.InitialPlayersRange) ||
                !Opportunities.IsZeroToInf ||
                !Equals(PlayersLeftRange, Default.PlayersLeftRange) ||
                IncludingRooms != null ||
                ExcludingRooms != null)
            {
                return false;
            }
            
            
            if (HeroNotPostedStraddle ||
                HandHasNotStraddle ||
                ShowOnFlop != Default.ShowOnFlop ||
                ShowOnPreflop != Default.ShowOnPreflop ||
                ShowOnTurn != Default.ShowOnTurn ||
                ShowOnRiver != Default.ShowOnRiver ||
                !Ante.IsZeroToInf ||
                !BBRange.IsZeroToInf ||
                !Chipsum.IsZeroToInf ||
                IsNotPacific ||
                IsOutOfPositionToHero ||
                IsOutOfPositionToHeroPreflop ||
                IsPacific ||
                IsPlayerDid3bet ||
                IsPlayerDidCall3bet ||
                IsPlayerDidCallOpenRaise ||
                IsPlayerDidOpenRaise ||
                IsReg || 
                IsFish || 
                IsZoom||
                HideWhenPlayerFolded ||
                HandHasStraddle ||
                HeroPostedStraddle ||
                PlayerPostedStraddle ||
                PlayerNotPostedStraddle ||
                IsHuOnFlop ||
                IsIgnored ||
                IsInPositionToHero ||
                IsInPositionToHeroPreflop ||
                HerosPosition != (Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB) ||
                Position != (Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB) ||
                PokerGame != null)
            {
                return false;
            }


            // Past the earlier checks, IsFish is false, so both effective-stack ranges must span
            // zero to infinity and both filter lists must be empty.
            if ((EffStackOnFirstActionRange.IsZeroToInf && EffStackOnFirstActionAmongVpipedRange.IsZeroToInf || IsFish) && 
                FiltersToHit.Count == 0 &&
                ExcludingFilters.Count == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies every field whose value differs from Default (by the same rule as the
        /// descriptions) onto target; fields left at their default do not change target.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CopyNonDefaultValuesTo(DisplayOptions target)
        {
            // Walks every public instance field, tagged or not, so the OR flags and room lists are
            // copied too; list values are assigned as the same object, not cloned.
            foreach (FieldInfo field in typeof(DisplayOptions).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // A field equal to Default's is skipped and target keeps its own value: copying
                // from a source with IsReg false onto a target with IsReg true leaves IsReg true.
                if (!IsDefault(field))
                    field.SetValue(target, field.GetValue(this));
            }
        }

        /// <summary>
        /// Merges options into this instance and returns this for chaining. Because the copy only
        /// sets non-default values, exclusive flags need clearing afterwards. If this had
        /// IsPlayerDidOpenRaise and options sets IsPlayerDid3bet, the copy sets the 3bet flag and
        /// the block below clears the open-raise one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DisplayOptions ReplaceOptions(DisplayOptions options)
        {
            options.CopyNonDefaultValuesTo(this);

            // If options sets both flags of a pair, the copy sets both and the two blocks then
            // clear both: IsFish and IsReg both true in options end as both false here.
            if (options.IsFish)
            {
                IsReg = false; // if user chosen IS FISH leave is REG empty
            }
            // For this pair and the straddle pairs, the opposite flag is cleared on this instance
            // after the copy has run.
            if (options.IsReg)
            {
                IsFish = false;
            }

            if (options.IsInPositionToHero)
            {
                IsOutOfPositionToHero = false;
            }
            if (options.IsOutOfPositionToHero)
            {
                IsInPositionToHero = false;
            }
        
            if (options.IsPacific)
            {
                IsNotPacific = false;
            }
            if (options.IsNotPacific)
            {
                IsPacific = false;
            }
        
            if (options.IsInPositionToHeroPreflop)
            {
                IsOutOfPositionToHeroPreflop = false;
            }
            if (options.IsOutOfPositionToHeroPreflop)
            {
                IsInPositionToHeroPreflop = false;
            }
            
            // The four action flags form one exclusive group: any set flag clears the other three
            // on this instance.
            if (options.IsPlayerDid3bet)
            {
                IsPlayerDidCall3bet = false;
                IsPlayerDidCallOpenRaise = false;
                IsPlayerDidOpenRaise = false;
            }
            if (options.IsPlayerDidCall3bet)
            {
                IsPlayerDid3bet = false;
                IsPlayerDidCallOpenRaise = false;
                IsPlayerDidOpenRaise = false;
            }
            if (options.IsPlayerDidCallOpenRaise)
            {
                IsPlayerDid3bet = false;
                IsPlayerDidOpenRaise = false;
                IsPlayerDidCall3bet = false;
            }
            if (options.IsPlayerDidOpenRaise)
            {
                IsPlayerDid3bet = false;
                IsPlayerDidCall3bet = false;
                IsPlayerDidCallOpenRaise = false;
            }
            // Rooms are replaced by a fresh copy, so this instance stops sharing the list object
            // that the reflective copy assigned. An empty incoming list leaves the current rooms
            // untouched, since the copy also skipped it as default.
            if (options.IncludingRooms != null && options.IncludingRooms.Count > 0)
            {
                IncludingRooms = options.IncludingRooms.ToList();
            }
            if (options.ExcludingRooms != null && options.ExcludingRooms.Count > 0)
            {
                ExcludingRooms = options.ExcludingRooms.ToList();
            }

            if (options.HandHasStraddle)
            {
                HandHasNotStraddle = false;
            }
            if (options.PlayerPostedStraddle)
            {
                PlayerNotPostedStraddle = false;
            }
            if (options.HeroPostedStraddle)
            {
                HeroNotPostedStraddle = false;
            }

            if (options.HandHasNotStraddle)
            {
                HandHasStraddle = false;
            }
            if (options.PlayerNotPostedStraddle)
            {
                PlayerPostedStraddle = false;
            }
            if (options.HeroNotPostedStraddle)
            {
                HeroPostedStraddle = false;
            }
        
            return this;
        }

        /// <summary>
        /// Maps a street to its show flag; any street value outside these four cases gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ToShowOnStreet(Streets street)
        {
            switch (street)
            {
                case Streets.Preflop:
                    return ShowOnPreflop;
                case Streets.Flop:
                    return ShowOnFlop;
                case Streets.Turn:
                    return ShowOnTurn;
                case Streets.River:
                    return ShowOnRiver;
            }

            return false;
        }

        /// <summary>
        /// True only when all four flags are set; GetDescriptionInlines uses it to decide whether a
        /// street line is needed.
        /// </summary>
        public bool ShowOnAllStreets
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ShowOnRiver && ShowOnTurn && ShowOnFlop && ShowOnPreflop;
            }
        }

        /// <summary>
        /// Return true if an opponent might not hit filters on hand start but might hit on action (flop etc)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanMissOnStartButHitOnAction()
        {
            // Counts every condition that is resolved after the hand begins: included filters, the
            // action flags, heads-up on flop, a narrowed effective-stack range, or a hidden
            // preflop.
            if (FiltersToHit.Count > 0 ||
                IsPlayerDid3bet ||
                IsPlayerDidCall3bet ||
                IsPlayerDidCallOpenRaise ||
                IsPlayerDidOpenRaise ||
                IsHuOnFlop ||
                (!EffStackOnFirstActionRange.IsZeroToInf ||
                 !EffStackOnFirstActionAmongVpipedRange.IsZeroToInf) ||
                !ShowOnPreflop)
            {
                return true;
            }

            // PlayersLeftRange is Dynamic, so narrowing it from 2 to 10 also makes a later hit
            // possible.
            if (!PlayersLeftRange.IsFrom2To10)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// return true if this options contains something to hit other than initial data
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasDynamicOpitons()
        {
            // Wider than CanMissOnStartButHitOnAction: it covers each Dynamic-tagged field,
            // including excluding filters, HideWhenPlayerFolded and every hidden street.
            if (FiltersToHit.Count > 0 ||
                ExcludingFilters.Count > 0 ||
                IsPlayerDid3bet ||
                IsPlayerDidCall3bet ||
                IsPlayerDidCallOpenRaise ||
                IsPlayerDidOpenRaise ||
                IsHuOnFlop ||
                HideWhenPlayerFolded ||
                !ShowOnPreflop ||
                !ShowOnFlop ||
                !ShowOnTurn ||
                !ShowOnRiver ||
                !PlayersLeftRange.IsFrom2To10 ||
                !EffStackOnFirstActionRange.IsZeroToInf ||
                !EffStackOnFirstActionAmongVpipedRange.IsZeroToInf)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if this filter options might hit at hand start
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanHitOnHandStart()
        {
            // Requires no included filters, none of the action flags or heads-up on flop, preflop
            // shown, and an open among-VPIP effective-stack range; the other effective-stack range
            // is not checked here.
            return
                (FiltersToHit.Count == 0 && IsPlayerDid3bet == false && !IsPlayerDidCall3bet && !IsPlayerDidCallOpenRaise && !IsPlayerDidOpenRaise && !IsHuOnFlop && //can't hit preflop 3bet 
                 ShowOnPreflop && EffStackOnFirstActionAmongVpipedRange.IsZeroToInf);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool EqualsByReflection(DisplayOptions anotherOptions)
        {
            // Deep member-by-member comparison through CompareNetObjects. Static members are
            // skipped, so Default is not walked, and the two OR flags are ignored, so options
            // differing only in them compare equal.
            var result = new KellermanSoftware.CompareNetObjects.CompareLogic(new KellermanSoftware.CompareNetObjects.ComparisonConfig()
            {
                CompareStaticProperties = false,
                CompareStaticFields = false,
                MembersToIgnore = new List<string>()
                {
                    nameof(IsIncludingFiltersOR),
                    nameof(IsExcludingFiltersOR)
                }
            }).Compare(this, anotherOptions);

            return result.AreEqual;
        }

        /// <summary>
        /// Puts each inline on its own line by adding a LineBreak after every Run, while LineBreaks
        /// from the source are kept as they are, which leaves a blank line between the INITIAL and
        /// DYNAMIC sections. Whenever there are inlines, the final one is a break, and the removal
        /// drops it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Windows.Controls.TextBlock GetDescriptionView()
        {
            var tb = new System.Windows.Controls.TextBlock();

            GetDescriptionInlines().ForEach(x =>
            {
                tb.Inlines.Add(x);
                if (!(x is LineBreak))
                {
                    tb.Inlines.Add(new LineBreak());
                }
            });

            tb.Inlines.Remove(tb.Inlines.LastInline);

            return tb;
        }

        /// <summary>
        /// Lazy sequence. The INITIAL header is emitted once, just before the first non-default
        /// initial field, so it is absent when none differ, and a LineBreak closes that section.
        /// The DYNAMIC header appears when a street is hidden or any dynamic field differs; the
        /// dynamic strokes are built twice, once for Any and once for the loop.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<Inline> GetDescriptionInlines()
        {
            var cfd = ConfigFilterDescription.I;

            bool areIniitalOptionsExist = false;

            // Description properties are looked up once and shared by both sections.
            var customDescriptions = GetCustomDescriptions().ToList();

            foreach (var fieldDescriotion in GetInitialDescriptionStrokes(customDescriptions))
            {
			    if (!areIniitalOptionsExist)
                {
                    yield return new Run(Properties.Common.Initial.ToUpper()).WithFontOptions(cfd.Header1);

                    areIniitalOptionsExist = true;
                }
                
                yield return new Run(fieldDescriotion).WithFontOptions(cfd.DisplayOptionsFont);
            }

            if (areIniitalOptionsExist)
            {
                yield return new LineBreak();
            }

            if (!ShowOnAllStreets || GetDynamicDecriptionStrokes(customDescriptions).Any()) //dynamic header
            {
                yield return new Run(Properties.Common.Dynamic.ToUpper()).WithFontOptions(cfd.Header1);

                if (!ShowOnAllStreets)
                {
                    yield return new Run(GetStreetsOptionsDecstiption()).WithFontOptions(cfd.DisplayOptionsFont);
                }

                foreach (var fieldDescriotion in GetDynamicDecriptionStrokes(customDescriptions))
                {
                    yield return new Run(fieldDescriotion).WithFontOptions(cfd.DisplayOptionsFont);
                }
            }
        }

        /// <summary>
        /// Returns null when every street is shown. Otherwise each shown street adds its name and a
        /// comma; with preflop and flop shown, CutLastChar receives the ShowOn label followed by "
        /// Preflop, Flop,".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetStreetsOptionsDecstiption()
        {
            if (ShowOnAllStreets)
            {
                return null;
            }

            var result = string.Empty;

            result = $"{ShowOn}";

            if (ShowOnPreflop)
            {
                result += " Preflop,";
            }
            if (ShowOnFlop)
            {
                result += " Flop,";
            }
            if (ShowOnTurn)
            {
                result += " Turn,";
            }
            if (ShowOnRiver)
            {
                result += " River,";
            }

            return result.CutLastChar();
        }

        /// <summary>
        /// Keeps only initial fields that differ from Default and turns each into one line through
        /// GetFieldDescription.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<string> GetInitialDescriptionStrokes(List<PropertyInfo> customDescriptions)
        {
            return GetInitialFields().Where(x => !IsDefault(x)).Select(x => GetFieldDescription(x, customDescriptions));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<string> GetDynamicDecriptionStrokes(List<PropertyInfo> customDescriptions)
        {
            return GetDynamicFields().Where(x => !IsDefault(x)).Select(x => GetFieldDescription(x, customDescriptions));
        }

        /// <summary>
        /// Compares one field of this instance with the same field of Default. Lists are compared
        /// by count only, not contents: when Default holds null, an empty list counts as default.
        /// Other values, including a null list here, go through object.Equals.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsDefault(FieldInfo fieldInfo)
        {
            var optionCurrent = fieldInfo.GetValue(this);

            if (optionCurrent is System.Collections.IList optionCurrentList)
            {
                var optionDefault = fieldInfo.GetValue(Default);
                if (optionDefault == null)
                {
                    return optionCurrentList.Count == 0;
                }

                return optionDefault.Cast<System.Collections.IList>().Count == optionCurrentList.Count;
            }
            
            return Equals(optionCurrent, fieldInfo.GetValue(Default));
		}

        /// <summary>
        /// Tries a matching custom Description property first, then formats Range fields through
        /// AutoDescriptionHelper using the field name, then bool fields; any other type throws
        /// InvalidOperationException. Position, a Positions field, therefore needs
        /// PositionDescription, and FiltersToHit needs FiltersToHitDescription, or building the
        /// description fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetFieldDescription(FieldInfo fieldInfo, List<PropertyInfo> customDescriptions)
        {
            var customDescription = customDescriptions.FirstOrDefault(x => x.Name == fieldInfo.Name + "Description");

			if (customDescription != null)
			{
                return (string)customDescription.GetValue(this);
            }

			if (fieldInfo.FieldType == typeof(Range))
            {
                return ZenreVex.DataView.AutoDescriptionHelper.GetRangeDescription((Range)fieldInfo.GetValue(this), fieldInfo.Name, typeof(DisplayOptions));
            }

            if (fieldInfo.FieldType == typeof(bool))
            {
                return ((bool)fieldInfo.GetValue(this) ? null : Properties.Common.Not) + (string)typeof(DisplayOptions).GetProperty(fieldInfo.Name).GetValue(null);
            }

            throw new InvalidOperationException($"No description for field in display options \"{fieldInfo.Name}\"");
        }

        /// <summary>
        /// Fields tagged Initial without DescriptionIgnore; OpportuniesFilterId and
        /// IsOpportunityFilterIdSetManually drop out by that rule.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<FieldInfo> GetInitialFields() => typeof(DisplayOptions).GetFieldsWithAttribute<InitialAttribute>().Where(x => !x.HasCustomAttribute<DescriptionIgnoreAttribute>());

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<FieldInfo> GetDynamicFields() => typeof(DisplayOptions).GetFieldsWithAttribute<DynamicAttribute>().Where(x => !x.HasCustomAttribute<DescriptionIgnoreAttribute>());

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<PropertyInfo> GetAllProperties()
        {
             return typeof(DisplayOptions).GetProperties().ToList();
        }

        /// <summary>
        /// Selection is by name suffix alone, so a new property ending in Description becomes the
        /// candidate for the field named by its prefix.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<PropertyInfo> GetCustomDescriptions()
        {
            return typeof(DisplayOptions).GetProperties().Where(x => x.Name.EndsWith("Description"));
        }

        /// <summary>
        /// Union drops duplicates, so FiltersToHit [1, 2] and ExcludingFilters [2, 3] yield 1, 2,
        /// 3. The sequence is lazy and reflects the lists at enumeration time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<int> GetDisplayFiltersIds()
        {
            foreach (var filterId in FiltersToHit.Union(ExcludingFilters))
            {
                yield return filterId;
            }
        }

        /// <summary>
        /// Yields at most one id, the Opportunities filter, and nothing when it is zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemdsIds)
        {
            if (OpportuniesFilterId != 0)
            {
                yield return OpportuniesFilterId;
            }
        }
    }
}
