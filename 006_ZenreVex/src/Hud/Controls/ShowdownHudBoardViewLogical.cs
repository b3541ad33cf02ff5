/*
 * Shows a hand's community cards as a draggable strip and moves every board view with equal
 * HudDeltaParams together. GetRootView wraps the card view in a dark border that hides 8000 ms
 * after loading and binds it to mouse dragging. A finished drag becomes a delta relative to the
 * table's client area and is published on the event aggregator. Every other subscribed instance
 * applies that delta, scaled to its own table area.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Common;
using static Common.Workflow;
using ZenreVex.DataView;
using ZenreVex.Hud.Entities;
using ZenreVex.Hud.Helpers;
using ZenreVex.Common;

namespace ZenreVex.Hud.Controls
{
    public class ShowdownHudBoardViewLogical : FrameworkElementLogical
    {
        #region Fields

        private readonly HudDeltaParams _deltaParams;

        public HudDeltaParams HudDeltaParams
        {
            get { return _deltaParams; }
        }

        private string _board;

        private readonly StatisticsViewContext _viewContext;

        #endregion Fields

        public ShowdownHudBoardViewLogical(string board, StatisticsViewContext viewContext, HudDeltaParams deltaParams)
        {
            _board = board;
            _viewContext = viewContext;
            _deltaParams = deltaParams;
            // Each instance subscribes here, so its own publications come back to it as well;
            // ShowdownBoardViewMoved filters those out by reference.
            EventAggregator.GetEvent<ShowdownBoardViewMoved>().Subscribe(ShowdownBoardViewMoved);
        }

        #region Methods

        public void OnBoardChanged(string board)
        {
            // A null board leaves both the stored board and RequiresUpdate untouched.
            if (board != null)
            {
                _board = board;
                RequiresUpdate = true;
            }
        }

        public override FrameworkElement GetRootView()
        {
            Border container;
            // Null, empty or whitespace boards produce no view, and the caller gets null.
            if (!string.IsNullOrWhiteSpace(_board))
            {
                #region Container

                container = CardsStringToViewConverter.Convert(_board)
                    .HideAfterLoaded(8000).WithMargin(4, 2, 4, 2)
                    .PackIntoBorder("#323232".ToBrush(), 3);

                HudMovingHelper.BindToMovingEvents(container, ContainerMouseHandler);

                #endregion Container
            }
            else
            {
                return null;
            }
            return SetProperties(container);
        }

        private void ContainerMouseHandler(object sender, MovingHelper.MovedEventArgs e)
        {
            var el = (FrameworkElement)sender;
            var area = _viewContext.TableHudManager == null ? new Rect?() : _viewContext.TableHudManager.GetTablePrescaleClientArea();
            // Nothing is published when no table area is known or the element's direct parent is
            // not a Grid.
            if (area != null && el.Parent is Grid)
            {
                // Pixels become fractions of the table area: a 30 by 15 drag on a 600 by 300 area
                // gives (0.05, 0.05).
                var delta = HudMovingHelper.GetDeltaRelativeSize(area.Value, e.Delta);
                if (HudMovingHelper.IsOutParentGrid(el))
                {
                    // If the drop left the element partly outside its grid, the element is clamped
                    // back and the clamp's relative shift is added, so peers move by the same net
                    // amount.
                    delta = delta.Shift(HudMovingHelper.ShiftToVisibleArea(el, area.Value));
                }
                EventAggregator.GetEvent<ShowdownBoardViewMoved>()
                    .Publish(new ShowdownBoardViewMovedEventArgs()
                    {
                        Delta = delta,
                        ViewLogical = this
                    });
            }
        }

        private void ShowdownBoardViewMoved(ShowdownBoardViewMovedEventArgs arg)
        {
            // Only other instances whose HudDeltaParams are equal react, and only after their root
            // view exists.
            if (RootView != null && arg.ViewLogical != this && arg.ViewLogical.HudDeltaParams.Equals(HudDeltaParams) && _viewContext.TableHudManager != null)
            {
                var tableArea = _viewContext.TableHudManager.GetTablePrescaleClientArea();
                if (tableArea != null)
                {
                    HudMovingHelper.ShiftByRelativeDelta(RootView, tableArea.Value, arg.Delta);
                }
            }
        }

        #endregion Methods
    }
}
