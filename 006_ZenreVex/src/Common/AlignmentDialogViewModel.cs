/*
 * Backs a three-by-three alignment picker in which nine boolean flags, one per cell, stand for a
 * vertical and horizontal alignment pair. Align clears every flag and then sets the matching cell
 * through its property. The change notification from that property reaches _UpdateAlignment
 * through PropertyChanged. _UpdateAlignment derives the pair from the set flags, raises
 * PreviewAlignmentChanged, stores the pair and then raises AlignmentChanged. Setting a cell flag
 * directly, for example from a binding, takes the same path.
 */
#region

using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;

#endregion

namespace ZenreVex.Common
{
	public class AlignmentDialogViewModel : ObservableObject
	{
		#region Fields

		private bool _isAligning;
		private bool _isTopLeft;
		private bool _isTopCenter;
		private bool _isTopRight;
		private bool _isCenterLeft;
		private bool _isCenterCenter;
		private bool _isCenterRight;
		private bool _isBottomLeft;
		private bool _isBottomCenter;
		private bool _isBottomRight;
		private VerticalAlignment _verticalAlignment;
		private HorizontalAlignment _horizontalAlignment;
		/// <summary>
		/// These guards stop a handler that changes a cell flag from raising the same event again
		/// while that event is still running.
		/// </summary>
		private bool _isRaisingPreviewAlignmentChanged;
		private bool _isRaisingAlignmentChanged;

		#endregion

		#region Constructors

		/// <summary>
		/// A change of the chosen cell reports the new alignment (see _UpdateAlignment).
		/// </summary>
		public AlignmentDialogViewModel()
		{
			this.PropertyChanged += this._UpdateAlignment;
		}

		#endregion

		#region Events

		public event Action<AlignmentDialogViewModel, AlignmentDialogChangedEventArgs> AlignmentChanged;
		public event Action<AlignmentDialogViewModel, AlignmentDialogChangedEventArgs> PreviewAlignmentChanged;

		#endregion

		#region Properties

		public bool IsTopLeft
		{
			get
			{
				return this._isTopLeft;
			}
			set
			{
				this._isTopLeft = value;
				base.RaisePropertyChanged("IsTopLeft");
			}
		}

		public bool IsTopCenter
		{
			get
			{
				return this._isTopCenter;
			}
			set
			{
				this._isTopCenter = value;
				base.RaisePropertyChanged("IsTopCenter");
			}
		}

		public bool IsTopRight
		{
			get
			{
				return this._isTopRight;
			}
			set
			{
				this._isTopRight = value;
				base.RaisePropertyChanged("IsTopRight");
			}
		}

		public bool IsCenterLeft
		{
			get
			{
				return this._isCenterLeft;
			}
			set
			{
				this._isCenterLeft = value;
				base.RaisePropertyChanged("IsCenterLeft");
			}
		}

		public bool IsCenterCenter
		{
			get
			{
				return this._isCenterCenter;
			}
			set
			{
				this._isCenterCenter = value;
				base.RaisePropertyChanged("IsCenterCenter");
			}
		}

		public bool IsCenterRight
		{
			get
			{
				return this._isCenterRight;
			}
			set
			{
				this._isCenterRight = value;
				base.RaisePropertyChanged("IsCenterRight");
			}
		}

		public bool IsBottomLeft
		{
			get
			{
				return this._isBottomLeft;
			}
			set
			{
				this._isBottomLeft = value;
				base.RaisePropertyChanged("IsBottomLeft");
			}
		}

		public bool IsBottomCenter
		{
			get
			{
				return this._isBottomCenter;
			}
			set
			{
				this._isBottomCenter = value;
				base.RaisePropertyChanged("IsBottomCenter");
			}
		}

		public bool IsBottomRight
		{
			get
			{
				return this._isBottomRight;
			}
			set
			{
				this._isBottomRight = value;
				base.RaisePropertyChanged("IsBottomRight");
			}
		}

		/// <summary>
		/// Only _UpdateAlignment sets this, and its setter raises no property change, so bindings
		/// are not told when it changes.
		/// </summary>
		public VerticalAlignment VerticalAlignment
		{
			get
			{
				return this._verticalAlignment;
			}
			set
			{
				this._verticalAlignment = value;
			}
		}

		public HorizontalAlignment HorizontalAlignment
		{
			get
			{
				return this._horizontalAlignment;
			}
			set
			{
				this._horizontalAlignment = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns the instance so that setup can be chained, as in new
		/// AlignmentDialogViewModel().Align(VerticalAlignment.Top, HorizontalAlignment.Left).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AlignmentDialogViewModel Align(VerticalAlignment vertical, HorizontalAlignment horizontal)
		{
			this._Align(vertical, horizontal);
			return this;
		}

		/// <summary>
		/// Writes the fields directly, so no notification and no alignment event fires.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetAll(bool value)
		{
			this._isTopLeft = value;
			this._isTopCenter = value;
			this._isTopRight = value;
			this._isCenterLeft = value;
			this._isCenterCenter = value;
			this._isCenterRight = value;
			this._isBottomLeft = value;
			this._isBottomCenter = value;
			this._isBottomRight = value;
		}

		/// <summary>
		/// True when at least one of the nine cell flags is set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool _HasSelection()
		{
			if (IsTopLeft)
			{
				return true;
			}
			if (IsTopCenter || IsTopRight || IsCenterLeft || IsCenterCenter || IsCenterRight)
			{
				return true;
			}
			if (IsBottomLeft || IsBottomCenter)
			{
				return true;
			}
			return IsBottomRight;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void _Align(VerticalAlignment vert, HorizontalAlignment horiz)
		{
			this._isAligning = true;
			// Clearing first leaves at most one cell set, and because the fields are cleared
			// silently, only the single property set below raises a notification.
			this.SetAll(false);
			// Only the nine Top/Center/Bottom by Left/Center/Right pairs pick a cell. A pair
			// containing Stretch matches none, so every flag stays false, nothing is raised, and
			// the stored alignment keeps its previous value.
			if (vert == VerticalAlignment.Top && horiz == HorizontalAlignment.Left)
			{
				this.IsTopLeft = true;
			}
			else if (vert == VerticalAlignment.Top && horiz == HorizontalAlignment.Center)
			{
				this.IsTopCenter = true;
			}
			else if (vert == VerticalAlignment.Top && horiz == HorizontalAlignment.Right)
			{
				this.IsTopRight = true;
			}
			else if (vert == VerticalAlignment.Center && horiz == HorizontalAlignment.Left)
			{
				this.IsCenterLeft = true;
			}
			else if (vert == VerticalAlignment.Center && horiz == HorizontalAlignment.Center)
			{
				this.IsCenterCenter = true;
			}
			else if (vert == VerticalAlignment.Center && horiz == HorizontalAlignment.Right)
			{
				this.IsCenterRight = true;
			}
			else if (vert == VerticalAlignment.Bottom && horiz == HorizontalAlignment.Left)
			{
				this.IsBottomLeft = true;
			}
			else if (vert == VerticalAlignment.Bottom && horiz == HorizontalAlignment.Center)
			{
				this.IsBottomCenter = true;
			}
			else if (vert == VerticalAlignment.Bottom && horiz == HorizontalAlignment.Right)
			{
				this.IsBottomRight = true;
			}
			this._isAligning = false;
		}

		/// <summary>
		/// Checks the columns from left to right and returns the first one with a set flag. If
		/// IsTopLeft and IsBottomRight are both true, the result is Left. Stretch means no cell is
		/// set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private HorizontalAlignment _MyHorizontalAlignment()
		{
			if (IsTopLeft || IsCenterLeft || IsBottomLeft)
			{
				return HorizontalAlignment.Left;
			}
			if (IsTopCenter || IsCenterCenter || IsBottomCenter)
			{
				return HorizontalAlignment.Center;
			}
			if (IsTopRight || IsCenterRight || IsBottomRight)
			{
				return HorizontalAlignment.Right;
			}
			return HorizontalAlignment.Stretch;
		}

		/// <summary>
		/// Uses the same scheme by row, starting at the top: IsCenterRight and IsBottomLeft
		/// together give Center.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private VerticalAlignment _MyVerticalAlignment()
		{
			if (this.IsTopLeft || this.IsTopCenter || this.IsTopRight)
			{
				return VerticalAlignment.Top;
			}
			if (this.IsCenterLeft || this.IsCenterCenter || this.IsCenterRight)
			{
				return VerticalAlignment.Center;
			}
			if (this.IsBottomLeft || this.IsBottomCenter || this.IsBottomRight)
			{
				return VerticalAlignment.Bottom;
			}
			return VerticalAlignment.Stretch;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void _UpdateAlignment(object sender, PropertyChangedEventArgs e)
		{
			// Every cell property name contains "Is", so every flag change passes this check,
			// including a change to false.
			if (!e.PropertyName.Contains("Is"))
			{
				return;
			}
			// When all nine flags are false, nothing is raised and the stored alignment is left as
			// it was.
			if (!this._HasSelection())
			{
				return;
			}
			// The preview fires before the properties are updated, so its handlers see the old
			// pair on the view model while the event arguments carry the new pair.
			this._RaisePreviewAlignmentChanged();
			this.VerticalAlignment = this._MyVerticalAlignment();
			this.HorizontalAlignment = this._MyHorizontalAlignment();
			this._RaiseAlignmentChanged();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void _RaisePreviewAlignmentChanged()
		{
			if (this._isRaisingPreviewAlignmentChanged)
			{
				return;
			}
			this._isRaisingPreviewAlignmentChanged = true;
			var handler = this.PreviewAlignmentChanged;
			if (handler != null)
			{
				handler(this, new AlignmentDialogChangedEventArgs(this._MyVerticalAlignment(), this._MyHorizontalAlignment()));
			}
			this._isRaisingPreviewAlignmentChanged = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void _RaiseAlignmentChanged()
		{
			// The arguments are computed from the flags as they stand after the preview handlers
			// have run.
			if (this._isRaisingAlignmentChanged)
			{
				return;
			}
			this._isRaisingAlignmentChanged = true;
			var handler = this.AlignmentChanged;
			if (handler != null)
			{
				handler(this, new AlignmentDialogChangedEventArgs(this._MyVerticalAlignment(), this._MyHorizontalAlignment()));
			}
			this._isRaisingAlignmentChanged = false;
		}
		#endregion
	}
}
