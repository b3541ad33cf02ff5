/*
 * Builds the draggable HUD menu for one table and keeps the menus of matching HUDs moving
 * together. GetRootView creates the view and its view model from the properties set beforehand, so
 * GameType, HudProfileId, the observer and TableHwnd must be assigned before it is called. When
 * the user drags the menu, the pixel delta is turned into a delta relative to the table's client
 * area and published on the shared HudMenuMoved event. Every instance subscribes in its
 * constructor and applies that relative delta to its own table.
 */
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Hud.Helpers;
using ZenreVex.Model;

namespace ZenreVex.Hud
{
	public class HudMenuLogical : FrameworkElementLogical
	{
		private readonly StatisticsViewContext _context;
		
		public HudMenuLogical(StatisticsViewContext context)
		{
			_context = context;
			Workflow.EventAggregator.GetEvent<HudMenuMoved>().Subscribe(OnMenuMovedEvent);
		}

		public GameTypeOption GameType { get; set; }

		public int HudProfileId { get; set; }

		public ISwitchProfileDialogObserver ISwitchProfileDialogObserver { get; set; }

		public HudDeltaParams HudDeltaParams { get; set; }

		public nint TableHwnd { get; set; }

		public bool IsReplayer { get; set; }

		public override FrameworkElement GetRootView()
		{
			var rootView = new HudMenuView
			{
				DataContext = new HudMenuViewModel(GameType, HudProfileId, ISwitchProfileDialogObserver, TableHwnd),
				Background = "#01000000".ToBrush()
			};

			MovingHelper.SetEnabled(rootView, true);
			MovingHelper.SetContainerType(rootView, MovingHelper.ContainerTypes.Canvas);
			MovingHelper.SetMoveByLeftMouse(rootView, true);
			MovingHelper.SetSubsribeOnPreviewEvents(rootView, true);
			MovingHelper.SetAllowCaptureMouse(rootView, false);
			MovingHelper.SetPublishBoolEventContinuosly(rootView, true);
			MovingHelper.AddMovedHandler(rootView, (o, args) =>
			{
				var frameworkElement = (FrameworkElement) o;

				var area = _context.TableHudManager?.GetTablePrescaleClientArea();
				var parent = frameworkElement.FindParent<Grid>();
				// Without a table manager or a parent Grid nothing is published, so the move stays
				// on this menu only.
				if (parent != null && area.HasValue)
				{
					// The delta is made relative to this table's area, and each receiver scales it
					// back with its own area in OnMenuMoved.
					var delta = HudMovingHelper.GetDeltaRelativeSize(area.Value, args.Delta);
					if (HudMovingHelper.IsOutParentGrid(frameworkElement))
					{
						// A menu dragged outside its grid is pulled back so it stays reachable,
						// and the published delta includes that correction.
						delta = delta.Shift(HudMovingHelper.ShiftToVisibleArea(frameworkElement, area.Value));
					}
					Workflow.EventAggregator.GetEvent<HudMenuMoved>()
						.Publish(new HudMenuMovedEventArgs { HudMenuLogical = this, Delta = delta });
				}
			});

			return rootView;
		}


		private void OnMenuMoved(HudMenuMovedEventArgs args)
		{
			// Only menus with the same delta parameters, ignoring the replayer flag, follow the
			// move; a replayer and a live table follow each other only when the replayer's HUD
			// synchronisation setting is on.
			if (args.HudMenuLogical.HudDeltaParams.EqualsIgnoringIsReplayer(HudDeltaParams) &&  ReferenceEquals(args.HudMenuLogical, this) == false && (Config.ConfigReplayer.I.SynscronizeHUDWithRealGame || IsReplayer == args.HudMenuLogical.IsReplayer))
			{
				var tableHudManager = _context.TableHudManager;
				if (tableHudManager != null)
				{
					var area = tableHudManager.GetTablePrescaleClientArea();
					if (area != null)
					{
						HudMovingHelper.ShiftByRelativeDelta(RootView, area.Value, args.Delta);
					}
				}
			}
		}

		private void OnMenuMovedEvent(HudMenuMovedEventArgs args)
		{
			// The event reaches every subscriber, including the publisher that has already moved
			// itself, so its own publication is skipped.
			if (ReferenceEquals(args.HudMenuLogical, this) == false)
				OnMenuMoved(args);
		}
	}
}
