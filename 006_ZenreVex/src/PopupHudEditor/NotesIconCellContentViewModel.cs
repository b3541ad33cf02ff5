using Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	/// <summary>
	/// Editor view model of a cell that shows the notes icon; the content has no settings.
	/// </summary>
	public class NotesIconCellContentViewModel : ViewModelBase<NotesIconCellContent>
	{
		public NotesIconCellContentViewModel(NotesIconCellContent model, object parent)
			: base(model, true, parent)
		{
		}

		/// <summary>
		/// The content has no settings of its own, so the model itself is the state: a model set
		/// later (an undo, a paste) is the one GetModel hands back.
		/// </summary>
		public override void SetModel(NotesIconCellContent model)
		{
			Model = model;
		}

		public override NotesIconCellContent GetModel(NotesIconCellContent model)
		{
			return model;
		}
	}
}
