/*
 * A toggle button that copies its checked state onto the pinned flag of the window it sits in,
 * through PinableWindowHelper.SetIsPinned. While AllowUnpin is false, which is the default,
 * checking also disables the button, so the pin cannot be undone from it.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using Common;

namespace ZenreVex.Common
{
	public class PinButton : ToggleButton
	{
		public static readonly DependencyProperty AllowUnpinProperty =
			DependencyProperty.Register( nameof(AllowUnpin), typeof(bool), typeof(PinButton), new PropertyMetadata( false ) );

		public bool AllowUnpin
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get => (bool)GetValue( AllowUnpinProperty );

			[MethodImpl( MethodImplOptions.NoInlining )]
			set => SetValue( AllowUnpinProperty, value );
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		protected override void OnChecked( RoutedEventArgs e )
		{
			base.OnChecked( e );

			Window window = this.FindParentWindow();
			// Without an enclosing window the toggle still changes state, but nothing gets pinned.
			if ( window != null )
			{
				PinableWindowHelper.SetIsPinned( window, true );
			}

			if ( !AllowUnpin )
			{
				IsEnabled = false;
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		protected override void OnUnchecked( RoutedEventArgs e )
		{
			base.OnUnchecked( e );

			Window window = this.FindParentWindow();
			if ( window != null )
			{
				PinableWindowHelper.SetIsPinned( window, false );
			}
		}
	}
}
