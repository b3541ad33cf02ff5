using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.Controls.AttachedEvents;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Stat values of the stat popups that open a diagram popup when hovered, as the diagrams'
    /// own cells do: one popup per parent window, movable, pinned by a right click or a move,
    /// closed by a left click or when the mouse leaves it.
    /// </summary>
    public static class DiagramOnHoverExtensions
    {
        /// <summary>
        /// Hovering shows the preflop diagram of options' filter at the stat popups' size.
        /// betSizingId names the sizing the value belongs to; the diagram shows all the filter's
        /// hands.
        /// </summary>
        public static TextBlock WithPreflopDiagramOnHover(this TextBlock textBlock, PreflopDiagramOptions options, StatisticsViewData data, StatisticsViewContext context, bool isRangeResearch, int betSizingId)
        {
            var diagramOptions = new PreflopDiagramOptions(options.FilterId) { SizeId = PreflopDiagramAllowedSizes.GetMaxSize().Id };
            return textBlock.WithPopupOnHover(context, () => new PreflopDiagramViewLogical(diagramOptions, data, context, isRangeResearch).GetRootView());
        }

        /// <summary>
        /// Hovering shows the postflop diagram data at large with all its hands by group
        /// (nothing when there is no data). comparativeColumn is taken in the callers' form and
        /// not read.
        /// </summary>
        public static TextBlock WithPostflopDigramOnHover(this TextBlock textBlock, PostflopDiagramDataProxy diagramData, StatisticsViewContext context, IFocusedPlayerProvider focusedPlayerProvider, List<NoteGroup> noteGroups, int comparativeColumn, Filter filter)
        {
            if (diagramData == null)
            {
                return textBlock;
            }

            return textBlock.WithPopupOnHover(context, () => new PostflopDiagramLargeView(
                diagramData,
                focusedPlayerProvider,
                noteGroups,
                context,
                filter?.Id ?? 0,
                diagramData.GetAllHandsGrouped().Select(x => HandViewProps.Create(x.Hand).Player(focusedPlayerProvider).Group(x.Group).NoteGroups(noteGroups).Build())));
        }

        private static TextBlock WithPopupOnHover(this TextBlock textBlock, StatisticsViewContext context, System.Func<FrameworkElement> createContent)
        {
            MouseHovering.SetEnable(textBlock, true);
            MouseHovering.SetDelayMs(textBlock, ConfigStatsPopupGeneral.HoverDelay(context.IsHud));
            MouseHovering.AddMouseHoverHandler(textBlock, (s, e) =>
            {
                textBlock.CloseAllChildPopupsOfParentWindow();

                var popupWindow = new PopupWindow(5, 5) { EnableRootScrollViewer = false, Content = createContent() };
                popupWindow.ReduceHeightToFitWorkingArea().ToMoveWindowByLeftMouse(true).ToPinOnRightClick().ToPinOnMoved(true).ToCloseOnLeftClick(true, null);

                PopupTreeHelper.SetGuid(textBlock, popupWindow);
                popupWindow.SetParentElement(textBlock);
                textBlock.SetChildPopupWindow(popupWindow);

                var parentWindow = textBlock.FindParentWindow();

                if (parentWindow != null)
                {
                    parentWindow.SetChildPopupWindow(popupWindow);
                }

                popupWindow.Show();

                MouseLeaveDelayed.AddMouseLeaveDelayedHandler(popupWindow, (s1, e1) => PreflopDiagramViewLogical.OnPopupWindowMouseLeaveRestricted(s1, null));
            });
            textBlock.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;

            return textBlock;
        }
    }
}
