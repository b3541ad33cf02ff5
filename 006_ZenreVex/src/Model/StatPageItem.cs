using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;

namespace ZenreVex.Model
{
    /// <summary>
    /// One element placed on a stat page (a stats table, a diagram, notes, a nested popup...),
    /// with its bounds on the page.
    /// </summary>
    [ProtoContract]
    public class StatPageItem : ProtoObject, IHasFiltersToImport
    {
        [ProtoMember(1)]
        private double _left;

        [ProtoMember(2)]
        private double _top;

        [ProtoMember(3)]
        private double _width;

        [ProtoMember(4)]
        private double _height;

        [ProtoMember(5)]
        public ProtoObject Content;

        [ProtoMember(6)]
        public DisplayOptions DisplayOptions;

        [ProtoMember(7)]
        public BorderOptions Border;

        [ProtoMember(8)]
        public bool IsDisplayOptionsHidden;

        /// <summary>
        /// Names the item within its page, e.g. for the positions users move HUD items to. A new
        /// item gets a new id; a loaded one keeps its stored id.
        /// </summary>
        [ProtoMember(9)]
        public Guid IdInPage = Guid.NewGuid();

        public DisplayOptions GetOrCreateDisplayOptions()
        {
            return DisplayOptions ?? (DisplayOptions = new DisplayOptions());
        }

        /// <summary>
        /// Position and size on the page, stored as four numbers.
        /// </summary>
        public Rect Bounds
        {
            get { return new Rect(_left, _top, _width, _height); }
            set
            {
                _left = value.X;
                _top = value.Y;
                _width = value.Width;
                _height = value.Height;
            }
        }

        /// <summary>
        /// The filter the content shows, or null for content that shows none.
        /// </summary>
        public int? ContentFilterId => (Content as IFilterContainer)?.FilterId;

        /// <summary>
        /// Only a stats table marked for it is shown on the hero's own seat.
        /// </summary>
        public bool ShowOnHero()
        {
            return Content is StatsTable table && table.ShowOnHero;
        }

        public bool ShouldBeShownIfStatisticsProhibited =>
            Content is StatsTable table ? table.HasCellToShowIfStatisticsProhibited : Content is IShoudBeShownIfStatisticsProhibited;

        public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemsIds)
        {
            IEnumerable<int> result = (Content as IHasFiltersToImport)?.GetFiltersToImport(importedItemsIds) ?? Enumerable.Empty<int>();
            int? filterId = ContentFilterId;
            if (filterId.HasValue && filterId.Value != 0)
                result = result.Concat(new[] { filterId.Value });
            if (DisplayOptions != null)
                result = result.Concat(DisplayOptions.GetFiltersToImport(importedItemsIds));
            return result;
        }
    }
}
