/*
 * Builds a dark grid that shows a postflop diagram enlarged, in three rows: the filter name, a
 * three-column table of hand groups and, when hands are given, a hand list of restricted height.
 * Only groups with hit hands get a table row. Fonts, background brush and sizes are static and set
 * once for every instance.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;
using Brush = System.Windows.Media.Brush;

namespace ZenreVex.DataView
{
    public class PostflopDiagramLargeView : Grid
    {
        private static FontOptions titleFont;
        private static Brush silverBrush;
        private static double innerPadding;
        private static double srightPadding;
        static PostflopDiagramLargeView()
        {
            titleFont = new FontOptions()
            {
                Foreground = "White",
                FontSize = 12
            };
            
            silverBrush = BrushCache.Default.GetBrush("#262626");
            // Used as the fixed width of the groups table.
            innerPadding = 300;
            srightPadding = 15;
        }

        /// <summary>
        /// The hovered postflop diagram at large: the filter's name, one line per group with hands
        /// (its colour, abbreviation, hands and share of all hands), then the hovered group's hands.
        /// </summary>
        public PostflopDiagramLargeView(PostflopDiagramDataProxy data, IFocusedPlayerProvider focusedPlayerProvider, List<NoteGroup> noteGroups, StatisticsViewContext context, int filterId, IEnumerable<HandViewProps> hands)
        {
            Background = silverBrush;
            // The third row is star-sized, so the hand list takes the height left after the title
            // and the table.
            this.AddRow().AddRow().AddRow(GridUnitType.Star);

            var title = new TextBlock { Text = filterId.GetEntity<Filter>()?.Name, Margin = new Thickness(0, 0, srightPadding, 4) }.WithFontOptions(titleFont);
            this.AddChild(title, 0, 0);

            var groups = new Grid { Width = innerPadding, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(0, 0, srightPadding, 4) };
            groups.AddColumns(3);
            // The first column is star-sized, so within the fixed width it takes the space the
            // count and percentage columns leave.
            groups.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            int row = 0;
            foreach (var cell in data.ListCellDataProxies.Where(x => x.HitedHandsCount > 0))
            {
                groups.AddRow();
                // A cell without a filter group shows no abbreviation on a transparent background.
                groups.AddChild(new TextBlock { Text = cell.FilterGroup?.Abbreviation, Padding = new Thickness(4, 0, 4, 0) }.WithFontOptions(titleFont).PackIntoBorder(cell.FilterGroup?.Color ?? "Transparent"), 0, row);
                groups.AddChild(new TextBlock { Text = cell.HitedHandsCount.ToString(CultureInfo.InvariantCulture), Margin = new Thickness(8, 0, 0, 0) }.WithFontOptions(titleFont), 1, row);
                // A total of zero gives empty text and avoids dividing by zero; with integer
                // counts the share truncates, so 7 hits of 30 hands gives 700 / 30 = 23%.
                groups.AddChild(new TextBlock { Text = data.TotalHands == 0 ? string.Empty : (cell.HitedHandsCount * 100 / data.TotalHands).ToString(CultureInfo.InvariantCulture) + "%", Margin = new Thickness(8, 0, 0, 0) }.WithFontOptions(titleFont), 2, row);
                row++;
            }
            this.AddChild(groups, 0, 1);

            // Without hands the third row stays empty.
            if (hands != null)
            {
                this.AddChild(HandListView.Create(hands.ToList()).RestrictHeight(), 0, 2);
            }
        }
    }
}
