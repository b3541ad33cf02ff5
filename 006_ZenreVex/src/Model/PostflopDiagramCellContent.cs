using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A stats table cell showing the postflop diagram of the hands that hit a filter, with its
    /// own display options.
    /// </summary>
    [ProtoContract]
    public class PostflopDiagramCellContent : ProtoObject, IFilterContainer
    {
        [ProtoMember(1)]
        public int FilterId { get; set; }

        [ProtoMember(2)]
        public bool IsVertical { get; set; }

        [ProtoMember(3)]
        public bool ShowPercents { get; set; }

        [ProtoMember(4)]
        public bool ShowHandsCount { get; set; }

        [ProtoMember(5)]
        public bool ShowWeakHandsPercent { get; set; }

        [ProtoMember(6)]
        public bool IndicatorsHasEqualSizes { get; set; }

        [ProtoMember(7)]
        public bool DivideValuesByWtsd { get; set; }

        /// <summary>
        /// Takes the display options the postflop diagram settings give every cell without options
        /// of its own (the share of hands in weak groups); returns this cell.
        /// </summary>
        public PostflopDiagramCellContent CopyOptionsFrom(Config.ConfigPostflopDiagram config)
        {
            ShowWeakHandsPercent = config.ShowWeakHandsPercent;
            return this;
        }

        /// <summary>
        /// True when the cell sets display options of its own; they then stand instead of the
        /// postflop diagram config.
        /// </summary>
        public bool IsOptionsPersonal()
        {
            return ShowPercents || ShowHandsCount || ShowWeakHandsPercent || IndicatorsHasEqualSizes;
        }
    }
}
