/*
 * Editor side of a hands counter cell. The constructor stores the undo manager and then calls
 * SetModel itself, which copies the filter id, font options and alignments into properties that
 * raise PropertyChanged for the view. GetModel writes these values back into a given content
 * object and returns it.
 */
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	/// <summary>
	/// Editor view model of a cell that counts the hands of a filter.
	/// </summary>
	public class HandsCounterCellContentViewModel : ViewModelBase<HandsCounterCellContent>, IFilterContainer, IHasTemplatableFontOptionsViewModel, IHasAlignment
	{
		private readonly UndoRedoManager undoRedoManager;
		private int filterId;
		private TemplatableViewModel<FontOptions, FontOptionsViewModel> fontOptions;
		private HorizontalAlignment horizontalAlignment;
		private VerticalAlignment verticalAlignment;

		public HandsCounterCellContentViewModel(HandsCounterCellContent model, UndoRedoManager undoRedoManager, object parent)
			: base(model, false, parent)
		{
			// The base is given false and SetModel runs here instead, after undoRedoManager is
			// set, because SetModel passes that manager to FontOptionsViewModel.ForCell.
			this.undoRedoManager = undoRedoManager;
			SetModel(model);
		}

		public int FilterId
		{
			get { return filterId; }
			set
			{
				filterId = value;
				RaisePropertyChanged(nameof(FilterId));
			}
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

		public override void SetModel(HandsCounterCellContent model)
		{
			FilterId = model.FilterId;
			FontOptions = FontOptionsViewModel.ForCell(model.TemplatableFontOptions, undoRedoManager);
			HorizontalAlignment = model.HorizontalAlignment;
			VerticalAlignment = model.VerticalAlignment;
		}

		public override HandsCounterCellContent GetModel(HandsCounterCellContent model)
		{
			model.FilterId = FilterId;
			// FontOptions is used without a null check, so SetModel must have run first; the
			// constructor always calls it.
			model.TemplatableFontOptions = FontOptions.GetModelOrNull();
			model.HorizontalAlignment = HorizontalAlignment;
			model.VerticalAlignment = VerticalAlignment;
			return model;
		}

		public override string ToString()
		{
			// Returns null when Model is null.
			return Model?.ToString();
		}
	}
}
