using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	/// <summary>
	/// Editor view model of a cell that shows a filter's stat.
	/// </summary>
	public class FilterCellContentViewModel : StatCellContentViewModel<Filter>
	{
		public FilterCellContentViewModel(StatCellContent<Filter> model, UndoRedoManager undoRedoManager, object parent)
			: base(model, undoRedoManager, parent)
		{
		}
	}
}
