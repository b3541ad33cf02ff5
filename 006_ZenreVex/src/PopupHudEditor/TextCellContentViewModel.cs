/*
 * Keeps an editable copy of a text cell's content for the editor and converts it to and from a
 * TextCellContent model. SetModel copies the text, font options, alignments and popup flag into
 * properties while undo recording is switched off. GetModel writes that state back, storing an
 * empty color range list as null and keeping a popup id only when one is set. Changes to the text
 * push undo operations, and the color ranges and color filter are built from the model the first
 * time they are read.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Collections.Generic;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	/// <summary>
	/// Basically it's the same as TextBlockViewModel, but VM and Model have different Hierarchy.
	/// VM is flatten, using composition, while Model using aggregation.
	/// So we can't operate with Model int VM.
	/// We should convert Model to VM, make Valid VM and Convert back to Model for future serialization.
	/// Only Serializable data should be in Model
	/// </summary>
	public class TextCellContentViewModel : ViewModelBase<TextCellContent>, IHasTemplatableFontOptionsViewModel, IHasAlignment
	{
		private readonly UndoRedoManager _undoRedoManager;
		/// <summary>
		/// While true, the Text setter pushes no undo operation, so loading a model does not show
		/// up as a user edit.
		/// </summary>
		private bool _isInUnitializedStage = false;
		private string _text;
		private TemplatableViewModel<FontOptions, FontOptionsViewModel> _fontOptions;
		private ListViewModel<ColorRange, ColorRangeViewModel> _colorRanges;
		private SelectableMultiEntityViewModel<Filter> _filtrtToGetColor;

		private VerticalAlignment _verticalAlignment;
		private HorizontalAlignment _horizontalAlignment;
		private bool _isPopupAssigned = false;
		private AssignedPopupDialogViewModel _assignedPopupDialog;
		private string _editableCharBuf;
		private bool _isInEditMode = false;

		/// <summary>
		/// With setModel false, the properties keep their defaults until SetModel is called.
		/// </summary>
		public TextCellContentViewModel(TextCellContent model, UndoRedoManager undoRedoManager, object parent, bool setModel)
			: base(model, false, parent)
		{
			_undoRedoManager = undoRedoManager;
			if (setModel)
				SetModel(model);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetModel(TextCellContent model)
		{
			// Raised before any assignment so that the Text setter below skips undo.
			_isInUnitializedStage = true;
			this.Text = model?.Text;
			// Font options are replaced even for a null model, from a null source.
			this.FontOptions = FontOptionsViewModel.ForCell(model?.TemplatableFontOptions, _undoRedoManager);
			// For a null model, the alignments and popup flag keep their previous values.
			if (model != null)
			{
				HorizontalAlignment = model.HorizontalAlignment;
				VerticalAlignment = model.VerticalAlignment;
				// Setting this to true creates the popup dialog from Model.AssignedPopupId, the
				// base Model, not the argument.
				IsPopupAssigned = model.IsPopupAssigned;
			}
			_isInUnitializedStage = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override TextCellContent GetModel(TextCellContent model)
		{
			// A given model is updated in place and returned, and a null one is replaced by a new
			// instance.
			if (model == null)
				model = new TextCellContent();
			model.Text = this.Text;
			// It better be update only on model
			model.ColorRanges = this.ColorRanges?.GetModel();
			if (model.ColorRanges != null)
			{
				// When every range has been removed, null is stored instead of an empty list.
				if (model.ColorRanges.Count == 0)
					model.ColorRanges = null;
			}
			// Falls back to 0 when no filter is selected or the selection yields no entity.
			model.ColorRangesDependancyId = FilterToGetColors?.GetModel()?.Id ?? 0;
			model.VerticalAlignment = VerticalAlignment;
			model.HorizontalAlignment = HorizontalAlignment;
			// Both the flag and a nonzero id are needed: with the flag true but an id of 0, the
			// result is false and AssignedPopupId is left as it was.
			model.IsPopupAssigned = IsPopupAssigned    &&  (AssignedPopupDialog?.AssigenPopupId ?? 0) != 0;
			if (model.IsPopupAssigned)
			{
				model.AssignedPopupId = AssignedPopupDialog?.AssigenPopupId ?? 0;
			}
			model.TemplatableFontOptions = this.FontOptions.GetModelOrNull();
			return model;
		}

		public string Text
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _text; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Undo is recorded only outside loading, only for a real change, and only when a
				// manager exists. Undoing runs this setter again with the captured previous text.
				if (_isInUnitializedStage == false && _text != value && _undoRedoManager != null)
				{
					var prevText = _text;
					_undoRedoManager.Push(new UndoRedoOperation<TextCellContentViewModel>(x => x.Text = prevText), this, "");
				}
				_text = value;
				RaisePropertyChanged(nameof(Text));
			}
		}

		public TemplatableViewModel<FontOptions, FontOptionsViewModel> FontOptions
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _fontOptions; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_fontOptions = value;
				RaisePropertyChanged(nameof(FontOptions));
			}
		}

		public ListViewModel<ColorRange, ColorRangeViewModel> ColorRanges
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _colorRanges ?? ( _colorRanges = new ListViewModel<ColorRange, ColorRangeViewModel> ( Model.ColorRanges ?? new List<ColorRange>(), null, null) ); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_colorRanges = value;
				RaisePropertyChanged(nameof(ColorRanges));
			}
		}

		public SelectableMultiEntityViewModel<Filter>	FilterToGetColors
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Built on first read from the entity that the model's ColorRangesDependancyId
				// resolves to, with an empty choice offered.
				return _filtrtToGetColor ?? ( _filtrtToGetColor = new SelectableMultiEntityViewModel<Filter>(Model.ColorRangesDependancyId.GetEntity<Filter>(), withEmptyEntity: true) );
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_filtrtToGetColor = value;
				RaisePropertyChanged(nameof(FilterToGetColors));
			}
		}

		public VerticalAlignment VerticalAlignment
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{ 
				return _verticalAlignment;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_verticalAlignment = value;
				RaisePropertyChanged(nameof(VerticalAlignment));
			}
		}

		public HorizontalAlignment HorizontalAlignment
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _horizontalAlignment;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_horizontalAlignment = value;
				RaisePropertyChanged(nameof(HorizontalAlignment));
			}
		}
			 
		public bool IsPopupAssigned
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isPopupAssigned;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isPopupAssigned = value;
				// The dialog is created only once; setting the flag to false keeps the dialog and
				// its id.
				if (_isPopupAssigned && AssignedPopupDialog == null)
				{
					AssignedPopupDialog = new AssignedPopupDialogViewModel(Model.AssignedPopupId);
				}
				RaisePropertyChanged(nameof(IsPopupAssigned));
			}
		}

		public AssignedPopupDialogViewModel AssignedPopupDialog
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _assignedPopupDialog;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_assignedPopupDialog = value;
				RaisePropertyChanged(nameof(AssignedPopupDialog));
			}
		}

		public string EditableCharBuf
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _editableCharBuf;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Raises no change notification, unlike the other setters.
				_editableCharBuf = value;
			}
		}
			 
		public bool IsInEditMode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isInEditMode;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Notifies only when the value actually changes.
				if (value != _isInEditMode)
				{
					_isInEditMode = value;
					RaisePropertyChanged(nameof(IsInEditMode));
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// A null text is shown as the literal word "null".
			return Text ?? "null";
		}
	}
}
