/*
 * Builds the windows opened from stats cells and hooks an element to open one on click.
 * GetFilterStatPopupWindow chooses a preflop or postflop stat view from the cell's filter.
 * GetAssignedPopupWindow resolves an id to a popup profile or a stat page and wraps it in a
 * pinnable window. AssignPopupOnClick calls it on each left click.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex
{
	public static class StatsTableCellPopupHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Window GetFilterStatPopupWindow(StatCellContent statCellContent, StatisticsViewData data,
		                                              StatisticsViewContext context)
		{
			if (data.StatData == null)
			{
				return null;
			}

			var filter = statCellContent.EntityId.GetFilter();

			if (filter == null)
			{
				return null;
			}

			// Cloning lets the flags below mark this as a stats pop-up without changing the
			// caller's context.
			context = context.Clone();
			context.IsMainPopup = false;
			context.IsAssignedPopup = false;
			context.IsStatsPopup = true;

			// The two branches differ only in the stat view. The +8 inner and −8 outer margins
			// around the scroll viewer pad the content inside the scroll area.
			return (filter.IsPreflopFilter() ?
				        new PopupWithDescriptionWindow(
						        new PreflopStatPopupView(
							        statCellContent.EntityId, data, context).WithMargin(8, 8, 8, 8)
						        .PackedIntoDarkScrollViewer().WithMargin(-8, -8, -8, -8), filter.GetDescriptionView())
				        .ReduceHeightToFitWorkingArea()
				        .ToMoveWindowByLeftMouse(true).ToPinOnMoved(true).ToPinOnRightClick()
				        .ToOpenMainPopupOnClickWithoutMove(data.PlayerAliasKey, data.GameTypeOption, context, data.CurrentHand) :
				        new PopupWithDescriptionWindow(
						        new PostflopStatPopupView(
							        statCellContent.EntityId, data, context).WithMargin(8, 8, 8, 8)
						        .PackedIntoDarkScrollViewer().WithMargin(-8, -8, -8, -8), filter?.GetDescriptionView())
				        .ReduceHeightToFitWorkingArea()
				        .ToMoveWindowByLeftMouse(true).ToPinOnMoved(true).ToPinOnRightClick()
				        .ToOpenMainPopupOnClickWithoutMove(data.PlayerAliasKey, data.GameTypeOption, context, data.CurrentHand))
			       .ToCloseOnLeftClick();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Window GetAssignedPopupWindow(int popupOnHoverId, StatisticsViewData data,
		                                            StatisticsViewContext context)
		{
			var popup = Common.MultyEntityExtensions.GetEntity<PopupProfile>(popupOnHoverId);

			PopupViewLogical popupLogical = null;

			// A direct profile match wins. Otherwise the id is treated as a stat page id.
			if (popup?.Popup != null)
			{
				popupLogical = new PopupViewLogical(popup.Popup, data, context);
			}
			else
			{
				// Takes the first matching page across all stored profiles, skipping profiles that
				// have no popup or no pages.
				var page = global::Common.Workflow.Get<Repository<PopupProfile>>().ListObjects
				                 .Where(x => x.Popup?.StatPages != null)
				                 .SelectMany(x => x.Popup.StatPages).FirstOrDefault(x => x.Id == popupOnHoverId);

				if (page != null)
				{
					popupLogical = new PopupViewLogical(new Popup(page), data, context);
				}
			}

			if (popupLogical == null)
			{
				return null;
			}

			var window = new PopupWindow(0, 0).ToMoveWindowByLeftMouse(true).ToPinOnMouseClick(true);

			var border = new BorderLogical(popupLogical);
			var el     = border.GetRootView();

			// Links the view and its logical border in both directions before InitializePopup
			// runs.
			ManualTreeHelper.SetLogicalView(el, border);
			border.RootView = el;
			window.Content = el;

			ManualPopupHelper.InitializePopup(el, border, popupLogical);

			// Turns on note saving for this window, bound to the data's player alias.
			SaveNotesInWindowHelper.SetEnabled(window, true);
			SaveNotesInWindowHelper.SetInstance(window, new SaveNotesInWindowHelper(window));
			SaveNotesInWindowHelper.SetPlayer(window, data.PlayerAliasKey);

			return window.ToOpenMainPopupOnClickWithoutMove(data.PlayerAliasKey, data.GameTypeOption, context,
			                                                data.CurrentHand)
			             .ToCloseOnRightClick().ToCloseOnLeftClick();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AssignPopupOnClick(FrameworkElement el, int assignedPopupId, StatisticsViewData data,
		                                      StatisticsViewContext context)
		{
			el.MouseLeftButtonDown += (s, e) =>
			{
				// DisablePopups applies only in the HUD.
				if (context.IsHud && ConfigHudGeneral.I.DisablePopups)
				{
					return;
				}

				// Each click builds a new window. An unresolved id leaves the click unhandled.
				var window = GetAssignedPopupWindow(assignedPopupId, data, context);

				if (window == null)
				{
					return;
				}

				// Overrides the pin settings so the window no longer pins on click or move and can
				// be dragged with either button.
				window.ToPinOnMouseClick(false).ToPinOnMoved(false).ToMoveByRightMouse(true).ToMoveWindowByLeftMouse(true)
				      .ToCloseOnRightClick().ToCloseOnLeftClick();

				window.Show();

				// Marking the click handled stops it bubbling to parent elements.
				e.Handled = true;
			};
		}
	}
}
