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

		/// <summary>
		/// The content has no settings of its own, so the model itself is the state: a model set
		/// later (an undo, a paste) is the one GetModel hands back.
		/// </summary>
		public override void SetModel(NicknameCellContent model)
		{
			Model = model;
		}

		public override NicknameCellContent GetModel(NicknameCellContent model)
		{
			return model;
		}
	}
}
