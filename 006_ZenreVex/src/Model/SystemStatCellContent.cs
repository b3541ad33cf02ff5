/*
 * Serializable settings for one system stat cell: color ranges, font options that may point to a
 * shared template, alignment, and an optional assigned popup. FontOptions reads through the
 * Templatable wrapper, and writing it always stores a custom value. GetFiltersToImport lazily
 * yields the ids this cell depends on, so an import can bring them along.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    [ProtoInclude(200, typeof(StacksizeCellContent))]
    public class SystemStatCellContent : ProtoObject, IPopupAssignable, IHasFontOptions, IHasTemplatableFontOptions,
        IAlignable, IHasIsDefault, IHasFiltersToImport
    {
        [ProtoMember(1)]
        public List<ColorRange> ColorRanges { get; set; }

        [ProtoMember(2)]
        public int ColorRangesDependancyId { get; set; }

        [ProtoMember(3)]
        public Templatable<FontOptions> TemplatableFontOptions { get; set; }

        /// <summary>
        /// IsRequired makes protobuf-net write the alignment even when it holds the enum's default
        /// value.
        /// </summary>
        [ProtoMember(4, IsRequired = true)]
        public HorizontalAlignment HorizontalAlignment { get; set; }

        [ProtoMember(5, IsRequired = true)]
        public VerticalAlignment VerticalAlignment { get; set; }

        [ProtoMember(6)]
        public int AssignedPopupId { get; set; }

        [ProtoMember(7)]
        public bool IsPopupAssigned { get; set; }

        public FontOptions FontOptions
        {
            get
            {
                return TemplatableFontOptions?.Value;
            }
            set
            {
                var fo = TemplatableFontOptions;
                // The wrapper is created on first write, so the setter works on a freshly built
                // object.
                if (fo == null)
                    TemplatableFontOptions = fo = new Templatable<FontOptions>();

                // SetCustomValue also zeroes TemplateId, so assigning fonts here drops any
                // template link.
                fo.SetCustomValue(value);
            }
        }

        /// <summary>
        /// As an iterator, the null check runs only when enumeration begins, not when the method is
        /// called.
        /// </summary>
        public virtual IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemsIds)
        {
            if (importedItemsIds == null)
                throw new ArgumentNullException(nameof(importedItemsIds));

            // Only a positive color range dependency id is yielded.
            if (ColorRangesDependancyId > 0)
                yield return ColorRangesDependancyId;

            // Example: with AssignedPopupId 5 already in importedItemsIds, no popup filters are
            // yielded; the same holds when IsPopupAssigned is false or the id is 0.
            if (IsPopupAssigned && AssignedPopupId != 0 && !importedItemsIds.Contains(AssignedPopupId))
            {
                foreach (var filterId in FiltersToImportHelper.GetFiltersToImportFromAssignedPopup(AssignedPopupId, importedItemsIds))
                {
                    yield return filterId;
                }
            }
        }

        /// <summary>
        /// The base cell never reports itself as default.
        /// </summary>
        public virtual bool IsDefault()
        {
            return false;
        }
    }
}
