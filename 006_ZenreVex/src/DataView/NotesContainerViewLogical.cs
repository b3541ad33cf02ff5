/*
 * Builds the view for one notes container. NotesHelper.GetNotesToShow picks which of the player's
 * notes belong to the container, and a NotesContainerManualView receives them together with the
 * container's title and id, the player key and the fixed width.
 */
using System.Linq;
using System.Windows;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	public class NotesContainerViewLogical : FrameworkElementLogical
	{
		private readonly NotesContainer _container;
		private readonly StatisticsViewData _viewData;
		private readonly StatisticsViewContext _viewContext;
		private readonly double _width;

		public NotesContainerViewLogical(NotesContainer container, StatisticsViewData viewData, StatisticsViewContext viewContext, double width)
		{
			_container = container;
			_viewData = viewData;
			_viewContext = viewContext;
			_width = width;
		}

		public override FrameworkElement GetRootView()
		{
			// When PlayerNotes is null, the view gets an empty list instead of null. The height
			// limit passed is unbounded.
			return new NotesContainerManualView(
				_container.NoteGroupTitle,
				_container.Id,
				_viewData.PlayerNotes != null
					? NotesHelper.GetNotesToShow(_container.NoteGroupTitle, _container.Id, _viewData.PlayerNotes.Notes, _viewContext)
					.ToList()
					: new System.Collections.Generic.List<Note>(),
				_viewData.PlayerAliasKey,
				_width,
				double.PositiveInfinity);
		}
	}
}
