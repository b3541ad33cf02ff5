/*
 * Holds the state of one card shown in the replayer: which card it is, whether it is hidden, and
 * the rectangle it occupies. Each property setter only assigns its backing field, so nothing else
 * runs when a value changes.
 */
namespace ZenreVex.Replayer
{
	public class ReplayerCardViewModel : global::Common.ObservableObject
	{
		private bool _isHidden;

		private global::ZenreVex.Poker.Card _card;

		private global::System.Windows.Rect _bounds;

		/// <summary>
		/// Rect is a struct, so the getter hands out a copy; changing X or Width on that copy
		/// leaves the stored bounds unchanged until it is assigned back.
		/// </summary>
		public global::System.Windows.Rect Bounds
		{
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._bounds;
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this._bounds = value;
			}
		}

		/// <summary>
		/// False until set, since the constructor leaves it at its default.
		/// </summary>
		public bool IsHidden
		{
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._isHidden;
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this._isHidden = value;
			}
		}

		public global::ZenreVex.Poker.Card Card
		{
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._card;
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this._card = value;
			}
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ReplayerCardViewModel()
		{
		}
	}
}
