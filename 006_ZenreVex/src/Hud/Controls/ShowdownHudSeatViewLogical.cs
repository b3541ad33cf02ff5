/*
 * Shows one seat's showdown cards and optional all-in equity as a draggable HUD panel. Seat views
 * move together: a drag on one publishes a relative delta, and every other built view with equal
 * HudDeltaParams applies it. New seat info arrives through OnShowdownSeatHudInfoChanged, which
 * keeps only its own seat's data and sets RequiresUpdate. It does not rebuild the view there.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Hud.Entities;
using ZenreVex.Hud.Helpers;

namespace ZenreVex.Hud.Controls
{
    public class ShowdownHudSeatViewLogical : FrameworkElementLogical
    {
        private readonly int seatNmb;
        public int SeatNmb => seatNmb;
        private readonly StatisticsViewContext statisticsViewContext;
        public readonly HudDeltaParams HudDeltaParams;

        private ShowdownSeatHudInfo showdownSeatHudInfo;

        public ShowdownHudSeatViewLogical(int seatNmb, StatisticsViewContext statisticsViewContext, HudDeltaParams hudDeltaParams, ShowdownSeatHudInfo showdownSeatHudInfo)
        {
            this.seatNmb = seatNmb;
            this.statisticsViewContext = statisticsViewContext;
            HudDeltaParams = hudDeltaParams;
            this.showdownSeatHudInfo = showdownSeatHudInfo;
            // The subscription is made in the constructor, so the view receives moves published by
            // other seat views from the start.
            Workflow.EventAggregator.GetEvent<ShowdownSeatViewMoved>().Subscribe(OnShowdownSeatViewMoved);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnShowdownSeatHudInfoChanged(ShowdownSeatHudInfo info)
        {
            // Updates for other seats may reach this method and are ignored here.
            if (info.SeatNmb != SeatNmb)
                return;

            showdownSeatHudInfo = info;
            RequiresUpdate = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            // No view is built until cards are known.
            if (showdownSeatHudInfo?.Cards == null)
            {
                return null;
            }

            var stackPanel = new StackPanel().WithChildren(CardsStringToViewConverter
                .Convert(showdownSeatHudInfo.Cards.AbbreviationAhJs).PackIntoBorder("#323232".ToBrush(), 3).WithPadding(4));

            // The equity line is added only when a value exists and is shown rounded with a
            // percent sign.
            if (showdownSeatHudInfo.AllinEquity.HasValue)
            {
                stackPanel.AddChild(new TextBlock
                {
                    Text = $"{showdownSeatHudInfo.AllinEquity.Value.Rounded()}%", Foreground = Brushes.White, FontSize = 13
                }.AlignToCenter());
            }

            var border = stackPanel.PackIntoBorder("#323232".ToBrush(), 0.7).WithPadding(4);

            HudMovingHelper.BindToMovingEvents(border, OnMove);
            border.ToolTip = showdownSeatHudInfo.Nickname;

            return this.SetProperties(border).HideAfterLoaded(8000);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMove(object sender, MovingHelper.MovedEventArgs e)
        {
            var par = (FrameworkElement) sender;

            var tableHudManager = statisticsViewContext.TableHudManager;
            var visibleArea = tableHudManager?.GetTablePrescaleClientArea();
            // Without a table client area the delta can't be made relative, so the drag is
            // ignored.
            if (!visibleArea.HasValue)
            {
                return;
            }

            // The delta is published only when the dragged element sits directly in a Grid.
            if (par.Parent is Grid)
            {
                var shift = HudMovingHelper.GetDeltaRelativeSize(visibleArea.Value, e.Delta);

                // If the drag left the panel outside its parent grid, the shift is corrected back
                // into the visible area before it is shared.
                if (par.IsOutParentGrid())
                    shift = shift.Shift(par.ShiftToVisibleArea(visibleArea.Value));

                // The event reaches every subscriber, this view included. OnShowdownSeatViewMoved
                // skips the sender.
                Workflow.EventAggregator.GetEvent<ShowdownSeatViewMoved>()
                    .Publish(new ShowdownSeatViewMovedEventArgs {ViewLogical = this, Delta = shift});
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnShowdownSeatViewMoved(ShowdownSeatViewMovedEventArgs e)
        {
            // Views whose root hasn't been built have nothing to move.
            if (RootView == null)
            {
                return;
            }

            if (e.ViewLogical == this)
            {
                return;
            }

            // Only views with equal HudDeltaParams move as a group.
            if (!e.ViewLogical.HudDeltaParams.Equals(HudDeltaParams))
            {
                return;
            }

            var tableHudManager = statisticsViewContext.TableHudManager;
            var visibleArea = tableHudManager?.GetTablePrescaleClientArea();
            if (visibleArea.HasValue)
            {
                // The same relative delta is applied against this table's own client area.
                HudMovingHelper.ShiftByRelativeDelta(RootView, visibleArea.Value, e.Delta);
            }
        }
    }
}
