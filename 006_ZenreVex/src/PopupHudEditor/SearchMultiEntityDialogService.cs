using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.SearchDialog;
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
			var viewModel = new SearchMultiEntityDialogViewModel<T>(Workflow.Get<Repository<T>>().ListObjectsThreadSafe.ToList(), typeof(T).Name);
			return new DialogService().ShowDialog<T>(viewModel, new SearchInListDialogView().WithMargin(12, 12, 12, 12));
		}

		public static Filter ShowFilterSearchDialog()
		{
			return ShowSearchDialog<Filter>();
		}
	}
}
