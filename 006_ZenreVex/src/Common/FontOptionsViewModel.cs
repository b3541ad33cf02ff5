/*
 * Edits a FontOptions model through four notifying properties. SetModel copies size, foreground,
 * bold and underline in, and GetModel writes them back into a model the caller passes. A colour
 * picker, built on first read, pushes each selected colour into Foreground. ForCell wraps the
 * editor in a templatable view model tied to an undo manager and falls back to default options.
 */
namespace ZenreVex.Common {
	using System;
	using System.ComponentModel;
	using System.Collections.Generic;
	using global::Common;
	using ZenreVex.Model;
	
	public class FontOptionsViewModel : ViewModelBase<FontOptions>, IHasChangedEvent<FontOptionsViewModel>
	{
		private static readonly List<double> fontSizes;
		private double fontSize;
		private string foreground;
		private bool isBold;
		private bool isUnderlined;
		private ColorPickerViewModel foregroundPickerViewModel;

		public FontOptionsViewModel(FontOptions model) : base(model) {
		}

		public override void SetModel(FontOptions model) {
			// A null model throws before any property is touched, so the view model keeps its
			// previous values.
			if (model == null) {
				throw new ArgumentNullException("model");
			}
			this.FontSize = model.FontSize;
			this.Foreground = model.Foreground;
			this.IsBold = model.IsBold;
			this.IsUnderlined = model.IsUnderlined;
		}

		/// <summary>
		/// The passed model is filled in place and the same instance is returned, so the caller
		/// decides whether to write into a fresh object or an existing one.
		/// </summary>
		public override FontOptions GetModel(FontOptions model) {
			model.FontSize = this.FontSize;
			model.Foreground = this.Foreground;
			model.IsBold = this.IsBold;
			model.IsUnderlined = this.IsUnderlined;
			return model;
		}

		/// <summary>
		/// Turns any property-change notification into a Changed event that carries this view
		/// model.
		/// </summary>
		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e) {
			var handler = Changed;
			handler?.Invoke(this);
		}

		public List<double> AvailableFontSizes
		{
			get
			{
				return fontSizes;
			}
		}

		public double FontSize
		{
			get { return fontSize; }
			set
			{
				fontSize = value;
				RaisePropertyChanged("FontSize");
			}
		}

		public string Foreground
		{
			get { return foreground; }
			set
			{
				foreground = value;
				RaisePropertyChanged("Foreground");
			}
		}

		public bool IsBold
		{
			get { return isBold; }
			set
			{
				isBold = value;
				RaisePropertyChanged("IsBold");
			}
		}

		public bool IsUnderlined
		{
			get { return isUnderlined; }
			set
			{
				isUnderlined = value;
				RaisePropertyChanged("IsUnderlined");
			}
		}

		public ColorPickerViewModel ForegroundPicker
		{
			get
			{
				// Built lazily on first read; a picker assigned through the setter is kept as is
				// and is not subscribed to colour changes here.
				if(foregroundPickerViewModel == null) {
					CreateColorViewModel();
				}
				return foregroundPickerViewModel;
			}
			set
			{
				this.foregroundPickerViewModel = value;
				RaisePropertyChanged("ForegroundPicker");
			}
		}

		private void CreateColorViewModel() {
			// The picker starts from the model's stored foreground, not from the current
			// Foreground property.
			foregroundPickerViewModel = new ColorPickerViewModel(this.Model.Foreground);
			foregroundPickerViewModel.SelectedColorChanged += OnSelectedForegroundColorChanged;
		}

		private void OnSelectedForegroundColorChanged(string newColor) {
			Foreground = newColor;
		}

		public event Action<FontOptionsViewModel> Changed;

		static FontOptionsViewModel() {
			// Sixteen sizes shared by every instance; AvailableFontSizes hands out this same list.
			fontSizes = new List<double>	{
				7,
				8,
				9,
				10,
				11,
				12,
				13,
				14,
				15,
				16,
				18,
				20,
				22,
				24,
				26,
				30
			};
		}

		/// <summary>
		/// The templatable font options editor of a cell: the stored options when they are valid,
		/// otherwise (and when building from the stored ones throws InvalidOperationException) the
		/// defaults.
		/// </summary>
		public static TemplatableViewModel<FontOptions, FontOptionsViewModel> ForCell(Templatable<FontOptions> stored, UndoRedo.Zenmenia.UndoRedoManager undoRedoManager)
		{
			try
			{
				// A null stored value makes the comparison false, so it gets the defaults just
				// like an invalid one.
				return new TemplatableViewModel<FontOptions, FontOptionsViewModel>(stored?.IsValid() == true ? stored : new Templatable<FontOptions>(FontOptions.Default), x => new FontOptionsViewModel(x), undoRedoManager);
			}
			catch (InvalidOperationException)
			{
				return new TemplatableViewModel<FontOptions, FontOptionsViewModel>(new Templatable<FontOptions>(FontOptions.Default), x => new FontOptionsViewModel(x), undoRedoManager);
			}
		}
	}
}
