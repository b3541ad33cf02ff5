/*
 * Wraps a StatCellContent model for editing one stat cell. SetModel copies the model's entity id
 * and its resolved name, the font options, the alignment, the vs-hero flags and the popup flag
 * into observable properties, and GetModel writes them back into a supplied model. Color ranges
 * and the filter that supplies the color are built lazily from the model on first read. The clone,
 * clone-and-replace and edit commands pass the current EntityId to MultiEntityCellContentHelper.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public class StatCellContentViewModel<T> : ViewModelBase<StatCellContent<T>>, IHasAlignment, IMultiEntityContainer<T>, IMultiEntityContainer, IMultiEntityCellContent, IHasCloneExecute, IHasCloneAndReplaceExecute, IHasEditExecute, IHasTemplatableFontOptionsViewModel where T : MultiEntity
	{
		/// <summary>
		/// Handed to every font options view model built in SetModel.
		/// </summary>
		private readonly UndoRedoManager undoRedoManager;

		private string mName;

		private TemplatableViewModel<FontOptions, FontOptionsViewModel> fontOptions;
		private ListViewModel<ColorRange, ColorRangeViewModel> mColorRanges;
		private bool mIsColorDependsOnAnotherFilter;
		private SelectableMultiEntityViewModel<Filter> mFilterToGetColor;
		private bool mShowVsHeroInScopes;
		private bool mSubstituteByVsHero;
		private HorizontalAlignment mHorizontalAlignment;
		private VerticalAlignment mVerticalAlignment;
		private bool mIsPopupAssigned;
		private AssignedPopupDialogViewModel mAssignedPopupDialog;

		private int mEntityId;

		public StatCellContentViewModel(StatCellContent<T> model, UndoRedoManager undoRedoManager, object parent)
			: base(model, false, parent)
		{
			// Must be assigned before SetModel runs, because SetModel passes it to the font
			// options view model.
			this.undoRedoManager = undoRedoManager;

			SetModel(model);
		}

		public override void SetModel(StatCellContent<T> model)
		{
			if (model != null)
			{
				// Name falls back to "not found" when the entity id resolves to nothing, while
				// EntityId is copied as is.
				Name = model.EntityId.GetEntity<T>()?.Name ?? "not found";
				EntityId = model.EntityId;

				// If building font options from the model throws InvalidOperationException,
				// default font options are used, so the cell still loads.
				try
				{
					FontOptions = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(model?.TemplatableFontOptions ?? new Templatable<FontOptions>(Common.FontOptions.Default), x => new FontOptionsViewModel(x), undoRedoManager);
				}
				catch (InvalidOperationException)
				{
					FontOptions = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(new Templatable<FontOptions>(Common.FontOptions.Default), x => new FontOptionsViewModel(x), undoRedoManager);
				}

				// The flag is only switched on here; a model without a valid filter id leaves its
				// current value rather than resetting it to false.
				if (model.ColorRangesDependancyId.IsValidEntityId<Filter>())
					IsColorDependsOnAnotherFilter = true;
				// The model stores negated flags, so both are inverted here and inverted back in
				// GetModel.
				ShowVsHeroInScopes = !model.DoNotShowVsHeroStatInScopes;
				SubstituteByVsHero = !model.DoNotSubstituteByVsHeroStat;
				HorizontalAlignment = model.HorizontalAlignment;
				VerticalAlignment = model.VerticalAlignment;
				IsPopupAssigned = model.IsPopupAssigned;
			}
		}

		/// <summary>
		/// Fills the passed-in model from the current state and returns that same instance.
		/// </summary>
		public override StatCellContent<T> GetModel(StatCellContent<T> model)
		{
			model.EntityId = EntityId;

			// limit color ranges which should not be synchronized between the editor and app
			// the app does not have color range view model
			model.ColorRanges = ColorRanges?.GetModel() ?? Model.ColorRanges;
			// An empty color range list is stored as null.
			if (model.ColorRanges != null && model.ColorRanges.Count == 0)
			{
				model.ColorRanges = null;
			}

			model.DoNotShowVsHeroStatInScopes = !ShowVsHeroInScopes;
			model.DoNotSubstituteByVsHeroStat = !SubstituteByVsHero;
			model.HorizontalAlignment = HorizontalAlignment;
			model.VerticalAlignment = VerticalAlignment;
			// The selected filter's id is stored when the color depends on another filter, or 0 if
			// none is selected; 0 also clears the dependency when the option is off.
			if (IsColorDependsOnAnotherFilter)
			{
				model.ColorRangesDependancyId = FilterToGetColor?.GetModel()?.Id ?? 0;
			}
			else
			{
				model.ColorRangesDependancyId = 0;
			}

			// A popup counts as assigned only when the flag is on and the dialog holds a nonzero
			// id. AssignedPopupId is written only in that case, so otherwise the model keeps its
			// previous id.
			model.IsPopupAssigned = IsPopupAssigned && (AssignedPopupDialog?.AssigenPopupId ?? 0) != 0;
			if (model.IsPopupAssigned)
			{
				model.AssignedPopupId = AssignedPopupDialog?.AssigenPopupId ?? 0;
			}

			model.TemplatableFontOptions = FontOptions.GetModelOrNull();

			return model;
		}

		public string Name
		{
			get { return mName; }
			set
			{
				mName = value;

				RaisePropertyChanged(nameof(Name));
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

		public ListViewModel<ColorRange, ColorRangeViewModel> ColorRanges
		{
			//to not affect app code use this approach instead of default init in model
			get
			{ 
				// Built on first read from the model's list, or from an empty list when the model
				// has none.
				if (mColorRanges == null)
					mColorRanges = new ListViewModel<ColorRange, ColorRangeViewModel>(Model.ColorRanges ?? new List<ColorRange>());
				return mColorRanges;
			}
			set
			{
				mColorRanges = value;
				RaisePropertyChanged(nameof(ColorRanges));
			}
		}

		public bool IsColorDependsOnAnotherFilter
		{
			get { return mIsColorDependsOnAnotherFilter; }
			set
			{
				mIsColorDependsOnAnotherFilter = value;

				RaisePropertyChanged(nameof(IsColorDependsOnAnotherFilter));
			}
		}

		public SelectableMultiEntityViewModel<Filter> FilterToGetColor
		{
			get {
				// Created on first read around the filter that the model's dependency id resolves
				// to.
				if (mFilterToGetColor == null)
					mFilterToGetColor = new SelectableMultiEntityViewModel<Filter>(Model.ColorRangesDependancyId.GetEntity<Filter>(), true);
					return mFilterToGetColor;
			 }
			set
			{
				mFilterToGetColor = value;
				RaisePropertyChanged(nameof(FilterToGetColor));
			}
		}

		public bool ShowVsHeroInScopes
		{
			get { return mShowVsHeroInScopes; }
			set
			{
				mShowVsHeroInScopes = value;

				RaisePropertyChanged(nameof(ShowVsHeroInScopes));
			}
		}

        public bool SubstituteByVsHero
		{
			get { return mSubstituteByVsHero; }
			set
			{
				mSubstituteByVsHero = value;

				RaisePropertyChanged(nameof(SubstituteByVsHero));
			}
		}

		public HorizontalAlignment HorizontalAlignment
		{
			get { return mHorizontalAlignment; }
			set
			{
				mHorizontalAlignment = value;

				RaisePropertyChanged(nameof(HorizontalAlignment));
			}
		}

		public VerticalAlignment VerticalAlignment
		{
			get { return mVerticalAlignment; }
			set
			{
				mVerticalAlignment = value;

				RaisePropertyChanged(nameof(VerticalAlignment));
			}
		}

		public bool IsPopupAssigned
		{
			get { return mIsPopupAssigned; }
			set
			{
				mIsPopupAssigned = value;

				// Turning the flag on creates the dialog once, seeded with the model's stored
				// popup id; turning it off keeps the dialog and its selection.
				if (value)
				{
					if (AssignedPopupDialog == null)
						AssignedPopupDialog = new AssignedPopupDialogViewModel(Model.AssignedPopupId);
				}

				RaisePropertyChanged(nameof(IsPopupAssigned));
			}
		}

		public AssignedPopupDialogViewModel AssignedPopupDialog
		{
			get { return mAssignedPopupDialog; }
			set
			{
				mAssignedPopupDialog = value;

				RaisePropertyChanged(nameof(AssignedPopupDialog));
			}
		}

		public int EntityId
		{
			get { return mEntityId; }
			set
			{
				mEntityId = value;

				RaisePropertyChanged(nameof(EntityId));
			}
		}

		/// <summary>
		/// Returns the helper's clone of the current entity without changing this cell.
		/// </summary>
		public object CloneExecute()
		{
			var cell = new MultiEntityCellContentHelper<T>().CloneExecute(EntityId);

			return cell;
		}

		/// <summary>
		/// Points this cell at the clone and takes its name; if the helper returns null, the cell
		/// is left unchanged.
		/// </summary>
		public object CloneAndReplaceExecute()
		{
			var newEntity = new MultiEntityCellContentHelper<T>().CloneExecute(EntityId);
			if (newEntity != null)
			{
				EntityId = newEntity.Id;
				Name = newEntity.Name;
			}
			return newEntity;
		}

		public void EditExecute()
		{
			// Hands the current entity id to the helper for editing.
			new MultiEntityCellContentHelper<T>().EditExecute(EntityId);
		}
	}
}
