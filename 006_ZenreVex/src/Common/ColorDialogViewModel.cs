/*
 * Holds a color string for a dialog as SelectedColor, which SetModel writes and GetModel returns,
 * ignoring its argument.
 */
#region

using System;
using Common;

#endregion

namespace ZenreVex.Common
{
	public class ColorDialogViewModel : ViewModelBase<string>
	{
		private string _selectedColor;

		/// <summary>
		/// The empty default handler lets the event be invoked without a null check.
		/// </summary>
		public event EventHandler<SingleValueEventArgs<string>> SelectedColorChanged = delegate { };

		public ColorDialogViewModel(string model)
			: base(model, true, null) { }

		public override void SetModel(string model)
		{
			this.SelectedColor = model;
		}

		public override string GetModel(string model)
		{
			return this.SelectedColor;
		}

		public string SelectedColor
		{
			get { return this._selectedColor; }
			set
			{
				// The color event fires only when the string value differs, but PropertyChanged is
				// raised on every set.
				bool changed = this._selectedColor != value;
				this._selectedColor = value;
				if (changed)
				{
					this.SelectedColorChanged(this, new SingleValueEventArgs<string>(value));
				}
				base.RaisePropertyChanged("SelectedColor");
			}
		}
	}
}
