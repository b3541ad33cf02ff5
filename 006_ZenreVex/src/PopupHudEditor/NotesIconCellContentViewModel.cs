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

		public override void SetModel(NotesIconCellContent model)
		{
		}

		public override NotesIconCellContent GetModel(NotesIconCellContent model)
		{
			return model;
		}
	}
}
