/*
 * Edits the font and alignment of stack size cells. GetModel writes only these three values into a
 * given content object and leaves its other members as they were. Whether the model is loaded at
 * construction depends on the caller's setModel flag. The two derived classes add only a
 * constructor that accepts their own content type and passes it on.
 */
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	/// <summary>
	/// Editor view model of a cell that shows a player's stack size; its font and alignment are
	/// edited, the rest of the content is kept in the model as it was.
	/// </summary>
	public class StacksizeCellContentViewModel : ViewModelBase<StacksizeCellContent>, IHasTemplatableFontOptionsViewModel, IHasAlignment
	{
		private readonly UndoRedoManager undoRedoManager;
		private TemplatableViewModel<FontOptions, FontOptionsViewModel> fontOptions;
		private HorizontalAlignment horizontalAlignment;
		private VerticalAlignment verticalAlignment;

		public StacksizeCellContentViewModel(StacksizeCellContent model, UndoRedoManager undoRedoManager, object parent, bool setModel)
			: base(model, false, parent)
		{
			// The manager is stored before SetModel, since SetModel hands it to
			// FontOptionsViewModel.ForCell; with setModel false, FontOptions stays null and the
			// alignments stay at Left and Top until SetModel is called.
			this.undoRedoManager = undoRedoManager;
			if (setModel)
				SetModel(model);
		}

		public TemplatableViewModel<FontOptions, FontOptionsViewModel> FontOptions
		{
			get { return fontOptions; }
			set
			{
				fontOptions = value;
				RaisePropertyChanged(nameof(FontOptions));
			}
		}

		public HorizontalAlignment HorizontalAlignment
		{
			get { return horizontalAlignment; }
			set
			{
				horizontalAlignment = value;
				RaisePropertyChanged(nameof(HorizontalAlignment));
			}
		}

		public VerticalAlignment VerticalAlignment
		{
			get { return verticalAlignment; }
			set
			{
				verticalAlignment = value;
				RaisePropertyChanged(nameof(VerticalAlignment));
			}
		}

		public override void SetModel(StacksizeCellContent model)
		{
			FontOptions = FontOptionsViewModel.ForCell(model.TemplatableFontOptions, undoRedoManager);
			HorizontalAlignment = model.HorizontalAlignment;
			VerticalAlignment = model.VerticalAlignment;
		}

		public override StacksizeCellContent GetModel(StacksizeCellContent model)
		{
			// The null check covers the case where SetModel never ran; the content then gets null
			// font options.
			model.TemplatableFontOptions = FontOptions?.GetModelOrNull();
			model.HorizontalAlignment = HorizontalAlignment;
			model.VerticalAlignment = VerticalAlignment;
			return model;
		}
	}

	/// <summary>
	/// Accepts an EffStacksizeCellContent, so EditorFactory can build a view model of this type for
	/// that content.
	/// </summary>
	public class EffStacksizeCellContentViewModel : StacksizeCellContentViewModel
	{
		public EffStacksizeCellContentViewModel(EffStacksizeCellContent model, UndoRedoManager undoRedoManager, object parent, bool setModel)
			: base(model, undoRedoManager, parent, setModel)
		{
		}
	}

	/// <summary>
	/// Accepts an EffStacksizeVsHeroCellContent and otherwise behaves exactly like the base class.
	/// </summary>
	public class EffStacksizeVsHeroCellContentViewModel : StacksizeCellContentViewModel
	{
		public EffStacksizeVsHeroCellContentViewModel(EffStacksizeVsHeroCellContent model, UndoRedoManager undoRedoManager, object parent, bool setModel)
			: base(model, undoRedoManager, parent, setModel)
		{
		}
	}
}
