/*
 * Protobuf-serialised content of a text cell: text, template-aware font options, alignment, color
 * ranges and a popup link. FontOptions wraps TemplatableFontOptions so that any write stores a
 * custom value. GetFiltersToImport lists the ids an import of this cell depends on.
 */
using System.Collections.Generic;
using System.Windows;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;

namespace ZenreVex.Model
{
    /// <summary>
    /// Plain text in a stats table cell (headers, labels). Tag 100 names the cash win rate
    /// subtype in saved data.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(CashWinRateCellContent))]
    public class TextCellContent : ProtoObject, IPopupAssignable, IHasFontOptions, IHasTemplatableFontOptions,
        IAlignable, IHasIsDefault, IHasFiltersToImport
    {
        [ProtoMember(1)]
        public string Text { get; set; }

        [ProtoMember(2)]
        public Templatable<FontOptions> TemplatableFontOptions { get; set; }

        /// <summary>
        /// With IsRequired, protobuf-net writes the alignment even when it is the enum's default,
        /// so the value survives a round trip.
        /// </summary>
        [ProtoMember(3, IsRequired = true)]
        public HorizontalAlignment HorizontalAlignment { get; set; }

        [ProtoMember(4, IsRequired = true)]
        public VerticalAlignment VerticalAlignment { get; set; }

        [ProtoMember(5)]
        public List<ColorRange> ColorRanges { get; set; }

        [ProtoMember(6)]
        public int ColorRangesDependancyId { get; set; }

        [ProtoMember(7)]
        public int AssignedPopupId { get; set; }

        [ProtoMember(8)]
        public bool IsPopupAssigned { get; set; }

        public TextCellContent()
        {
        }

        public TextCellContent(string text)
        {
            Text = text;
        }

        public FontOptions FontOptions
        {
            // Reading never creates the wrapper; a cell without one reports null.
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
        /// A cell without text shows nothing.
        /// </summary>
        public virtual bool IsDefault()
        {
            return string.IsNullOrEmpty(Text);
        }

        public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemsIds)
        {
            // The dependency id is yielded even when importedItemsIds already contains it; only
            // the popup path checks that set. The iterator runs only when enumerated.
            if (ColorRangesDependancyId > 0)
                yield return ColorRangesDependancyId;

            // The popup counts only when flagged as assigned and its id is non-zero, and it is
            // skipped once importedItemsIds already holds it.
            if (IsPopupAssigned && AssignedPopupId != 0 && !importedItemsIds.Contains(AssignedPopupId))
            {
                foreach (var filterId in FiltersToImportHelper.GetFiltersToImportFromAssignedPopup(AssignedPopupId, importedItemsIds))
                    yield return filterId;
            }
        }
    }
}
