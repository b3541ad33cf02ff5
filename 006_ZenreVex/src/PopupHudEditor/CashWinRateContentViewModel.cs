using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	/// <summary>
	/// Editor view model of a cell that shows the cash win rate: a text cell whose model stays a
	/// CashWinRateCellContent.
	/// </summary>
	public class CashWinRateContentViewModel : TextCellContentViewModel
	{
		public CashWinRateContentViewModel(CashWinRateCellContent model, UndoRedoManager undoRedoManager, object parent, bool setModel)
			: base(model, undoRedoManager, parent, setModel)
		{
		}
	}
}
