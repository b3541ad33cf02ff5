/*
 * Base for stat cells rendered as a TextBlock: Update stores the cell settings, data and context,
 * computes the text through the subclass GetStatValueString, and picks a font color from the
 * cell's color ranges. UpdateRootView and GetRootView then push that text and font into the view,
 * so Update must run before either.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public abstract class SystemStatViewLogical : FrameworkElementLogical
    {
        private SystemStatCellContent m_statCellContent;

        protected StatisticsViewData Data;

        private StatisticsViewContext m_context;

        public FontOptions Font;

        public string StatValueString;

        public abstract double? GetValue(StatisticsViewData data, StatisticsViewContext context);

        public abstract string GetStatValueString(StatisticsViewData data, StatisticsViewContext context);

        public abstract string StatName { get; }

        public void Update(SystemStatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context)
        {
            m_statCellContent = statCellContent;
            Data = data;
            m_context = context;

            // Font starts from a Clone of the cell's options or the defaults before the color is
            // chosen.
            Font = (statCellContent.FontOptions ?? FontOptions.Default).Clone();

            StatValueString = GetStatValueString(data, context);

            if (statCellContent.ColorRanges != null && statCellContent.ColorRanges.Count > 0)
            {
                // Id 0 colors by this stat's own value, and with restrictions applied only the
                // first two ranges count; another id colors by that stat's value from
                // GameTypeStatData, and only when no restrictions are applied.
                if (statCellContent.ColorRangesDependancyId == 0)
                {
                    // A null from GetColor keeps the existing foreground.
                    Font.Foreground =
                        (context.IsRestrictionsApplied
                             ? m_statCellContent.ColorRanges.Take(2).ToList()
                             : m_statCellContent.ColorRanges)
                        .GetColor(GetValue(Data, m_context)) ?? Font.Foreground;
                }
                else if (!context.IsRestrictionsApplied)
                {
                    Font.Foreground =
                        (context.IsRestrictionsApplied
                             ? m_statCellContent.ColorRanges.Take(2).ToList()
                             : m_statCellContent.ColorRanges)
                        .GetColor(Data.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)?.StatValueDouble()) ?? Font.Foreground;
                }
            }
        }

        public override FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            var view = (TextBlock)rootView;

            view.Inlines.Clear();

            view.Text = StatValueString;
            view.WithFontOptions(Font);
            // Rebuilds the foreground from its string form, using the default color when none is
            // set.
            view.Foreground = (view.Foreground?.ToString() ?? FontOptions.Default.Foreground).ToBrush();

            return view;
        }

        public override FrameworkElement GetRootView()
        {
            var view = new TextBlock();

            UpdateRootView(view);

            // Line height equals font size with BlockLineHeight, so rows keep a fixed height.
            view.LineHeight = Font.FontSize;
            view.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
            view.ToolTip = StatName;

            return this.SetProperties(view);
        }
    }
}
