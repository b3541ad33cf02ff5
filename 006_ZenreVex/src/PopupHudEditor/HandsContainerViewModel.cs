/*
 * Filter container view model for HandsContainer models that adds nothing to the base filter
 * handling; parent defaults to null.
 */
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public class HandsContainerViewModel : FilterContainerViewModel<HandsContainer>
	{
		#region Constructors

		public HandsContainerViewModel(HandsContainer model, UndoRedoManager undoRedoManager, object parent = null) 
			: base(model, undoRedoManager, parent)
		{
		}

		#endregion
	}
}
