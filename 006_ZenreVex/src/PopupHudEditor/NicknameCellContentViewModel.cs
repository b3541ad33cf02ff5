using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	/// <summary>
	/// Editor view model of a cell that shows the player's nickname; the content has no settings.
	/// </summary>
	public class NicknameCellContentViewModel : ViewModelBase<NicknameCellContent>
	{
		public NicknameCellContentViewModel(NicknameCellContent model, UndoRedoManager undoRedoManager, object parent, bool setModel)
			: base(model, setModel, parent)
		{
		}

		public override void SetModel(NicknameCellContent model)
		{
		}

		public override NicknameCellContent GetModel(NicknameCellContent model)
		{
			return model;
		}
	}
}
