using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	/// <summary>
	/// Lets the user pick one stored entity (filter, badge, expression stat) by searching its name;
	/// null when the dialog is cancelled.
	/// </summary>
	public static class SearchMultiEntityDialogService
	{
		public static T ShowSearchDialog<T>() where T : MultiEntity
		{
			return new SearchMultiEntityService<T>().ShowSearchDialog();
		}

		/// <summary>
		/// Filters are searched through the search service registered for them.
		/// </summary>
		public static Filter ShowFilterSearchDialog()
		{
			return Workflow.Get<ISearchEntityService<Filter>>().ShowSearchDialog();
		}
	}
}
