/*
 * Page item for a preflop diagram. After a resize it snaps the diagram to the allowed size nearest
 * the new width and passes that size to the diagram view model.
 */
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public class PreflopDiagramPageItemViewModel : StatPageItemViewModel
	{
		#region Fields

	    private readonly PreflopDiagramViewModel viewModel;
	    private readonly UndoRedoManager undoRedoManager;

	    #endregion

        #region Public Methods
	    public PreflopDiagramPageItemViewModel(StatPageItem model, PreflopDiagramViewModel viewModel, UndoRedoManager undoRedoManager, object parent)
	        : base(model, viewModel, undoRedoManager, parent)
	    {
	        this.viewModel = viewModel;
	        this.undoRedoManager = undoRedoManager;
	    }



        public override void Shift(DeltaSize delta)
	    {
		    base.Shift(delta);

	        // Reads the width after base.Shift has applied the delta.
	        PreflopDiagramSize size = PreflopDiagramAllowedSizes.GetNearestSize(Bounds.Width);

	        // Skips SetSize when the size id is unchanged, which avoids extra notifications and
	        // config writes during small drags.
	        if (size.Id != viewModel.SizeId)
	        {
	            viewModel.SetSize(size);
	        }
        }

	    #endregion
	}
}
