using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;

namespace ZenreVex.Model
{
    /// <summary>
    /// One cell of a stats table: its place and span in the grid, its look (background, border,
    /// padding, alignment) and its content (text, a stat, a badge...).
    /// </summary>
    [ProtoContract]
    public class StatsTableCell
    {
        [ProtoMember(1)]
        public int Column;

        [ProtoMember(2)]
        public int Row;

        [ProtoMember(3)]
        public int ColumnSpan = 1;

        [ProtoMember(4)]
        public int RowSpan = 1;

        [ProtoMember(5)]
        public ProtoObject Content;

        [ProtoMember(6)]
        public Templatable<CellBackground> Background;

        [ProtoMember(7)]
        public Templatable<BorderOptions> Border;

        [ProtoMember(8)]
        public SerializableThickness BorderThickness = new SerializableThickness();

        [ProtoMember(9)]
        public SerializableThickness Padding = new SerializableThickness();

        [ProtoMember(10)]
        public DisplayOptions DisplayOptions;

        [ProtoMember(11)]
        public bool IsDisplayOptionsHidden;

        [ProtoMember(12)]
        public bool ShowOnlyOnHero;

        [ProtoMember(13, IsRequired = true)]
        public HorizontalAlignment HorizontalAlignment;

        [ProtoMember(14, IsRequired = true)]
        public VerticalAlignment VerticalAlignment;

        /// <summary> A cell with every setting at its default. </summary>
        public static readonly StatsTableCell Default = new StatsTableCell();

        public StatsTableCell()
        {
        }

        public StatsTableCell(int column, int row, ProtoObject content)
        {
            Column = column;
            Row = row;
            Content = content;
        }

        public DisplayOptions GetOrCreateDisplayOptions()
        {
            return DisplayOptions ?? (DisplayOptions = new DisplayOptions());
        }

        public TextCellContent TextContent => Content as TextCellContent;

        public bool IsTextual => Content is TextCellContent;

        /// <summary>
        /// The filter the content shows, or null for content that shows none.
        /// </summary>
        public int? ContentFilterId
        {
            get
            {
                if (Content is IFilterContainer filterContainer)
                    return filterContainer.FilterId;
                if (Content is IMultiEntityContainer<Filter> filterContent)
                    return filterContent.EntityId;
                return null;
            }
        }

        /// <summary>
        /// The expression stat the content shows, or null for content that shows none.
        /// </summary>
        public int? ContentExpressionStatId => (Content as IMultiEntityContainer<ExpressionStat>)?.EntityId;

        public bool ShouldBeShownIfStatisticsProhibited => Content is IShoudBeShownIfStatisticsProhibited;

        /// <summary>
        /// A cell without content, or whose content still holds its defaults, shows nothing.
        /// </summary>
        public bool IsContentDefault()
        {
            return Content == null || (Content as IHasIsDefault)?.IsDefault() == true;
        }

        /// <summary>
        /// Whether the two cells share at least one grid position, spans included.
        /// </summary>
        public bool Intersects(StatsTableCell other)
        {
            return Intersects(other.Column, other.Row, other.ColumnSpan, other.RowSpan);
        }

        public bool Intersects(int column, int row, int columnSpan, int rowSpan)
        {
            return Column < column + columnSpan && column < Column + ColumnSpan
                && Row < row + rowSpan && row < Row + RowSpan;
        }

        public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemsIds)
        {
            IEnumerable<int> result = (Content as IHasFiltersToImport)?.GetFiltersToImport(importedItemsIds) ?? Enumerable.Empty<int>();
            int? filterId = ContentFilterId;
            if (filterId.HasValue && filterId.Value != 0)
                result = result.Concat(new[] { filterId.Value });
            ExpressionStat expressionStat = ContentExpressionStatId?.GetEntity<ExpressionStat>();
            if (expressionStat != null)
                result = result.Concat(expressionStat.GetFilters().Select(x => x.Id));
            if (DisplayOptions != null)
                result = result.Concat(DisplayOptions.GetFiltersToImport(importedItemsIds));
            return result;
        }

        public IEnumerable<int> GetDisplayFiltersIds()
        {
            return DisplayOptions?.GetDisplayFiltersIds() ?? Enumerable.Empty<int>();
        }

        public IEnumerable<RequiredStats> GetRequiredStatsToImport()
        {
            return (Content as IHasRequiredStatsToImport)?.GetRequiredStatsToImport() ?? Enumerable.Empty<RequiredStats>();
        }
    }

    /// <summary>
    /// Orders cells row by row, left to right within a row.
    /// </summary>
    public class StatsTableCellComparer : IComparer<StatsTableCell>
    {
        public int Compare(StatsTableCell x, StatsTableCell y)
        {
            int byRow = x.Row.CompareTo(y.Row);
            return byRow != 0 ? byRow : x.Column.CompareTo(y.Column);
        }
    }
}
