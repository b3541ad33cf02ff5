/*
 * Shows a cell's badge as an element that can be switched on and off. The activation and
 * deactivation handlers flip a visibility flag, and they request an update only when the flag
 * actually changes. GetRootView then builds the badge view or returns a collapsed placeholder. The
 * badge shows a tooltip only when the cell has no assigned popup or its popup id is zero.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	public class BadgeCellContentViewLogical : FrameworkElementLogical
	{
	    private readonly BadgeCellContent _badgeCellContent;
        private static readonly BadgesCache _badgesCache = Workflow.Get<BadgesCache>();
		public bool IsVisible;

	    private StatisticsViewContext Context;

	    private readonly StatisticsViewData _addContext;

	    /// <summary>
	    /// The badge of the cell for a player; hidden until the badge is activated for them.
	    /// </summary>
	    public BadgeCellContentViewLogical(BadgeCellContent badgeCellContent, PlayerAliasKey playerAliasKey, GameTypeOption gameTypeOption, StatisticsViewContext context, StatisticsViewData data)
	    {
	        _badgeCellContent = badgeCellContent;
	        Context = context;
	        _addContext = data;
	    }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnBadgeDeactivated()
		{
			if (IsVisible)
			{
				IsVisible = false;
				// Because of the check above, repeated deactivations leave RequiresUpdate
				// untouched.
				RequiresUpdate = true;
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnBadgeActivated()
		{
			if (!IsVisible)
			{
				IsVisible = true;
				// Mirrors the deactivation guard, so a repeated activation requests no second
				// update.
				RequiresUpdate = true;
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public override FrameworkElement GetRootView()
		{
			if (IsVisible)
			{
				return this.SetProperties(new BadgeViewLogical(_badgeCellContent.Badge)
				{
					DisplayTooltip =
						!_badgeCellContent.IsPopupAssigned || _badgeCellContent.AssignedPopupId == 0
				}.GetRootView());
			}
            // A collapsed element still gives callers a non-null view, but it takes no layout
            // space.
            return new FrameworkElement { Visibility = Visibility.Collapsed };
		}
	}
}
