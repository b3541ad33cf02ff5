/*
 * Turns a StatPage into a view. Each item of the page is wrapped in a StatPageItemViewLogical,
 * offset by its bounds and added as a logical child. The root view is a StatsPagePanel, and
 * AddChild places the children's views into it.
 */
using System.Windows;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    #region PageViewLogical

    /// <summary>
    /// generates page represents player statistics when browsing hand or when HUD is shown
    /// </summary>
    public class StatPageViewLogical : FrameworkElementLogical
    {
        static PreflopChartsDetectionManager preflopChartsDetectionManager = Workflow.Get<PreflopChartsDetectionManager>();

        public string Header;

        /// <summary>
        /// The page's items, each at its place on the page.
        /// </summary>
        public StatPageViewLogical(StatPage statPage, StatisticsViewData data, StatisticsViewContext context)
        {
            Header = statPage.Title;

            foreach (var statPageItem in statPage.StatPageItems)
            {
                var bounds = statPageItem.Bounds;
                // Items on a page are given a default HudDeltaParams rather than one that belongs
                // to a HUD seat.
                var itemLogical = new StatPageItemViewLogical(statPageItem, data, context, default(ZenreVex.Hud.HudDeltaParams));
                // Top-left alignment makes the bounds' X and Y a plain offset from the page's
                // corner; the bounds' size is not applied here.
                itemLogical.WithMargin(bounds.X, bounds.Y, 0, 0).AlignTopLeft();
                AddLogicalChild(itemLogical);
            }
        }

        public override FrameworkElement GetRootView() => new Common.StatsPagePanel();

        public override void AddChild(FrameworkElement rootView, FrameworkElement child) => (rootView as Common.StatsPagePanel)
                                                                                .Children.Add(child);
    }
    #endregion
}
