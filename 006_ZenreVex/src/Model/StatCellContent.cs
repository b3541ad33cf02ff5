using System.Collections.Generic;
using System.Windows;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;

namespace ZenreVex.Model
{
    /// <summary>
    /// A stats table cell showing the value of one entity (a filter's stat, an expression stat).
    /// Tags 100 to 102 name the subtypes in saved data.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(StatCellContent<Filter>))]
    [ProtoInclude(101, typeof(StatCellContent<ExpressionStat>))]
    [ProtoInclude(102, typeof(BlindsVsStealCellContent))]
    public class StatCellContent : ProtoObject, IMultiEntityContainer, IPopupAssignable, IHasFontOptions,
        IHasTemplatableFontOptions, IAlignable, IHasIsDefault, IHasFiltersToImport
    {
        [ProtoMember(1)]
        public int EntityId { get; set; }

        [ProtoMember(2)]
        public List<ColorRange> ColorRanges { get; set; }

        [ProtoMember(3)]
        public int ColorRangesDependancyId { get; set; }

        [ProtoMember(4)]
        public Templatable<FontOptions> TemplatableFontOptions { get; set; }

        [ProtoMember(5, IsRequired = true)]
        public HorizontalAlignment HorizontalAlignment { get; set; }

        [ProtoMember(6, IsRequired = true)]
        public VerticalAlignment VerticalAlignment { get; set; }

        [ProtoMember(7)]
        public int AssignedPopupId { get; set; }

        [ProtoMember(8)]
        public bool IsPopupAssigned { get; set; }

        [ProtoMember(9)]
        public bool DoNotShowVsHeroStatInScopes { get; set; }

        [ProtoMember(10)]
        public bool DoNotSubstituteByVsHeroStat { get; set; }

        public FontOptions FontOptions
        {
            get { return TemplatableFontOptions?.Value; }
            set
            {
                // Writing makes the font a custom value, creating the wrapper on first use.
                var templatable = TemplatableFontOptions;
                if (templatable == null)
                    TemplatableFontOptions = templatable = new Templatable<FontOptions>();
                templatable.SetCustomValue(value);
            }
        }

        /// <summary>
        /// A cell that names no entity shows nothing.
        /// </summary>
        public virtual bool IsDefault()
        {
            return EntityId == 0;
        }

        public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemsIds)
        {
            if (ColorRangesDependancyId > 0)
                yield return ColorRangesDependancyId;

            if (IsPopupAssigned && AssignedPopupId != 0 && !importedItemsIds.Contains(AssignedPopupId))
            {
                foreach (var filterId in FiltersToImportHelper.GetFiltersToImportFromAssignedPopup(AssignedPopupId, importedItemsIds))
                    yield return filterId;
            }
        }
    }

    /// <summary>
    /// A stat cell whose EntityId names an entity of type T.
    /// </summary>
    [ProtoContract]
    public class StatCellContent<T> : StatCellContent, IMultiEntityContainer<T> where T : MultiEntity
    {
        public StatCellContent()
        {
        }

        public StatCellContent(T entity)
        {
            EntityId = entity.Id;
        }
    }
}
