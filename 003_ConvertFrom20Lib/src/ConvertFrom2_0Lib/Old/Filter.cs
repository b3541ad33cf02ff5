using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// A 2.0 filter (.filter file), read with ProtobufOldModel.Model. The Is...Default flags say
    /// that the filter used the config's groups or bet sizing rather than its own lists.
    /// </summary>
    [ProtoContract]
    public class Filter : MultiEntity
    {
        [ProtoMember(1)]
        public List<StreetFilterOptions> Streets;

        [ProtoMember(2)]
        public List<int> GroupsIds;

        [ProtoMember(3)]
        public HandStrengthFilter HandStregth;

        [ProtoMember(4)]
        public Dictionary<HandOptionParameters, double> HandOptions;

        [ProtoMember(5)]
        public List<int> BoardGroupsIds;

        [ProtoMember(6)]
        public BuildStatRules BuildStatRules;

        [ProtoMember(7)]
        public ConfigBetSizing BetSizing;

        [ProtoMember(8)]
        public bool IsPostflopDiagramGroupsDefault;

        [ProtoMember(9)]
        public bool IsBoardGroupsDefault;

        [ProtoMember(10)]
        public bool IsBetSizingGroupsDefault;
    }

    [ProtoContract]
    public class BuildStatRules
    {
        [ProtoMember(1)]
        public bool DoNotBuildSecondDiagram;
    }

    /// <summary>
    /// One street of a 2.0 filter: each nested list is one row of actions.
    /// </summary>
    [ProtoContract]
    public class StreetFilterOptions
    {
        [ProtoMember(1)]
        public Streets Street;

        [ProtoMember(2)]
        public StreetDetails StreetDetails;

        [ProtoMember(3)]
        public List<NestedList<ActionInFilter>> Actions;
    }

    [ProtoContract]
    public class StreetDetails
    {
        [ProtoMember(1)]
        public bool IsDefault;

        [ProtoMember(2)]
        public double PlayersLeft;

        [ProtoMember(3)]
        public double PlayersRight;

        [ProtoMember(4)]
        public double InitialPotLeft;

        [ProtoMember(5)]
        public double InitialPotRight;
    }

    /// <summary>
    /// A 2.0 action; a parameter of -1 stood for no limit.
    /// </summary>
    [ProtoContract]
    public class ActionInFilter
    {
        [ProtoMember(1)]
        public ActionTypes Type;

        [ProtoMember(2)]
        public Dictionary<ActionParameters, double> Pars;

        [ProtoMember(3)]
        public bool IsHerosAction;

        [ProtoMember(4)]
        public Positions Positions;

        [ProtoMember(5)]
        public List<FilterStatRange> StatRanges;

        [ProtoMember(6)]
        public bool IsStatRangesAppliedToLeftVillains;
    }

    [ProtoContract]
    public class FilterStatRange
    {
        [ProtoMember(1)]
        public int FilterId;

        [ProtoMember(2)]
        public Range Range;

        [ProtoMember(3)]
        public int MinOpportuniesCount;
    }

    /// <summary>
    /// A 2.0 range; a Right of -1 or double.MaxValue stood for no upper limit. Its field numbers
    /// are those of ZenreVex.Common.Range.
    /// </summary>
    [ProtoContract(SkipConstructor = true)]
    public class Range
    {
        [ProtoMember(1, IsRequired = true)]
        public double Left;

        [ProtoMember(2, IsRequired = true)]
        public double Right;

        public Range(double left, double right)
        {
            Left = left;
            Right = right;
        }
    }

    /// <summary>
    /// The 2.0 hand strength: a preflop range of 169 hands, and postflop cells joined by
    /// SystemStr, an expression of cell ids in parentheses with '&amp;', '|' and '!', e.g.
    /// "(1)&amp;(!2)|(3)".
    /// </summary>
    [ProtoContract]
    public class HandStrengthFilter
    {
        [ProtoMember(1)]
        public bool[] PreflopRange;

        [ProtoMember(2)]
        public string SystemStr;

        [ProtoMember(3)]
        public Dictionary<int, HandStrengthFilterCell> DicId_HandStrengthCell;
    }

    /// <summary>
    /// A 2.0 hand strength cell; its hand value mask holds for HandValueStreet only.
    /// </summary>
    [ProtoContract]
    public class HandStrengthFilterCell
    {
        [ProtoMember(1)]
        public FlopBoard FlopBoardMask;

        [ProtoMember(2)]
        public TurnBoard TurnBoardMask;

        [ProtoMember(3)]
        public RiverBoard RiverBoardMask;

        [ProtoMember(4)]
        public Streets? HandValueStreet;

        [ProtoMember(5)]
        public HandValues HandValueMask;
    }
}
